/*
 * Internal enum of twenty states; with no explicit values they number 0 to 19 in order, ending
 * with done.
 */
namespace NORNETO.Status
{
    internal enum GYStatus
    {
        xuanzhu,
        kaitong,
        kaipian,
        zhu,
        shai,
        zuan,
        tuobian,
        zaoxing,
        pang,
        cuo,
        kao,
        damo,
        xiaoshangu,
        tangding,
        fanMian,
        liangmian,
        humian,
        zhemian,
        shangmian,
        done,
    }
}
