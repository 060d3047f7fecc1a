/*
 * Shared static settings read across the scene: slot spacing and count for the drag camera,
 * background object names for GY_Background, and the target screen width for the mask. None is
 * readonly, so a change reaches every reader.
 */
using UnityEngine;

public class Global {

    public static float ratio_w = 1f;
    public static float ratio_h = 1f;

    public static float miniDistance = 7f;
    public static float maxDistance = 28f;

    public static int Fancount = 12;

    public static int tempMenuCount = 4;

    public static string bgName = "basic";
    public static string topName = "super_top";
    public static string bottomName = "super_bottom";

    public static string ZHU = "zhu";
    public static string SHAI = "shai";
    public static string SHAI_1 = "SHAI_1";
    public static string SHAI_2 = "SHAI_2";

    public static float bgWidth = 2048f;

    public static float TargetScreenWidth = 1080f;
    public static float TargetScreenHeight = 1920f;

    public static string xz_fan_status_json = string.Empty;
}
