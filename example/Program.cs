// The start: plays the engine's part for the first screens. It registers the scenes the boot scene and the
// menu load, builds the boot scene, runs frames, feeds one swipe and one tap on the centred item, and prints
// the log as it goes.
using UnityEngine;
using UnityEngine.SceneManagement;

Host.Echo = true;
MenuScene.Register();
Host.Build(Scenes.Boot);
Host.Seconds(3);
var cam = Camera.main.transform;
Debug.Log("menu on page 0, camera x " + cam.position.x);

// A swipe to the left, wider than half the screen: the next page comes in.
Host.Swipe(new Vector2(950, 960), new Vector2(250, 960), 0.3f);
Host.Seconds(2);
Debug.Log("after the swipe, camera x " + cam.position.x);

// A tap on the centred item: it plays its loading move and its scene loads through the loading overlay.
Host.Tap(new Vector2(Screen.width / 2, Screen.height / 2));
Host.Seconds(4);
Debug.Log("active scene " + SceneManager.GetActiveScene().name);
return Host.Errors.Count == 0 ? 0 : 1;
