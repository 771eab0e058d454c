/*
 * Reacts to UI selections of body colour and wheel style. A wheel change first tweens the camera
 * to the "outsidePosition_left" viewpoint; once it arrives, visible wheels of other types spin
 * out, the selected type spins in after them, and the camera returns to orbit parameters without
 * moving the target. A colour change blends the body material toward the chosen colour over one
 * second, and changingColor rejects overlapping requests.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
public class CarManager : Manager
{
    public Transform currentCar;
    public Material carBodyMaterial;
    /// <summary>
    /// Colour lookup keyed by the part of a UI colour name after its first underscore.
    /// </summary>
    public MyDictionary<string, Color> carColors = new();
    /// <summary>
    /// Wheel type substrings; the first one contained in the selected name wins, so order matters
    /// when one type name contains another.
    /// </summary>
    public List<string> wheelTypes = new List<string>();
    private UiManager uiManager;
    private bool changingColor = false;

    // Start is called before the first frame update
    void Start()
    {
        uiManager = Main.GetManager<UiManager>();
        uiManager.selectColorAction += ChangeCarColor;
        uiManager.selectWheelAction += ChangeWheel;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void ChangeWheel(string selectWheelName)
    {
        UnityAction OnComplete = () =>
        {
            // If nothing matches, no wheels change, but the camera is still released back to orbit
            // below.
            string activeType = "";
            for (int i = 0; i < wheelTypes.Count; i++)
            {
                if (selectWheelName.Contains(wheelTypes[i]))
                {
                    activeType = wheelTypes[i];
                    break;
                }
            }
            if (activeType != "")
            {
                foreach (Transform item in currentCar)
                {
                    if (item.name.Contains("Wheel_"))
                    {
                        // Clears any spin left from an earlier wheel change.
                        item.localEulerAngles = Vector3.zero;
                        if (item.name.Contains(activeType))
                        {
                            if (item.gameObject.activeSelf == false)
                            {
                                // The idle 1.5 s first tween delays activation until the outgoing
                                // wheels finish their 1.5 s spin; the second tween then turns the
                                // wheel 720° (two turns), easing out.
                                float countTime = 0;
                                Sequence sequence = DOTween.Sequence();
                                var t1 = DOTween.To(() => countTime, x => countTime = x, 1, 1.5f).OnComplete(() =>
                                {
                                    item.gameObject.SetActive(true);
                                });
                                sequence.Append(t1);
                                float angle = 0;
                                var t2 = DOTween.To(() => angle, x => angle = x, 720, 1.5f).SetEase(Ease.OutQuad).OnUpdate(() =>
                                {
                                    item.eulerAngles = new Vector3(angle % 360, 0, 0);
                                });
                                sequence.Append(t2);
                                sequence.Play();
                            }
                        }
                        else
                        {
                            if (item.gameObject.activeSelf)
                            {
                                float angle = 0;
                                DOTween.To(() => angle, x => angle = x, 720, 1.5f).SetEase(Ease.InQuad).OnUpdate(() =>
                                {
                                    item.eulerAngles = new Vector3(angle % 360, 0, 0);
                                }).OnComplete(() =>
                                {
                                    item.gameObject.SetActive(false);
                                });
                            }
                        }
                    }
                }
            }
            // false, false keeps auto-rotation off and moves the target back to the stored orbit
            // centre.
            Main.GetManager<CameraManager>().SetCameraToCurrentState(false, false);
        };
        // If the camera is already tweening, or no viewpoint has this name, ChangeView never
        // invokes OnComplete and the wheel change is dropped.
        Main.GetManager<CameraManager>().ChangeView("outsidePosition_left", OnComplete);
    }

    public void ChangeCarColor(string colorName)
    {
        // Expects at least one underscore: for example, "color_red" gives param[1] "red".
        var param = colorName.Split('_');
        if (changingColor == false)
        {
            changingColor = true;
            // _ChangeColor is the destination colour, and tweening _ColorLerp from 0 to 1 over 1 s
            // blends toward it.
            carBodyMaterial.SetColor("_ChangeColor", carColors.Get(param[1]));
            float lerp = 0;
            DOTween.To(() => lerp, x => lerp = x, 1, 1).OnUpdate(() =>
            {
                carBodyMaterial.SetFloat("_ColorLerp", lerp);
            }).OnComplete(() =>
            {
                // _ColorLerp goes back to 0 so the next change starts its blend from the new _MainColor.
                carBodyMaterial.SetColor("_MainColor", carColors.Get(param[1]));
                carBodyMaterial.SetFloat("_ColorLerp", 0);
                changingColor = false;
            });
        }
    }
}
