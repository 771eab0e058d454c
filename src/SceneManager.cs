using UnityEngine;

/// <summary>
/// Manage the current scene. How should it look, what resources need to be hidden/destroyed, how is the skybox and how are the reflections etc. 
/// </summary>

[System.Serializable]
public struct backgroundData
{
    // the skybox cube texture
    public Cubemap cubemap;
    // the cubemap that gets used as reflection for the outside environment reflection probe
    public Cubemap exteriorCubemap;
    // the cubemap that gets used as reflection for the inside environment reflection probe
    public Cubemap interiorCubemap;
    // how bright should the scene be
    public float skyExposure;
    // rotate the skybox
    public float skyRotation;
    // how strong and from where to where will the ground reflect on the car
    public float groundModifyValue;

    // what color will the reflection have
    public Color skyColor;
    // what color will the ground have
    public Color groundColor;
    // rotate the sun
    public Vector3 sunRotation;
}

/// <summary>
/// Scenes are looked up by the exact string the UI passes. This is the button name, e.g.
/// "sceneButton_2", so the dictionary keys must match those names.
/// </summary>
public class SceneManager : Manager
{
    // the dictionary of all scenes and their states
    public MyDictionary<string, backgroundData> backgroundDatas = new MyDictionary<string, backgroundData>(); 

    // the material of the sky
    public Material skyMaterial;
    // the material of the ground
    public Material groundMaterial;
    // the environment reflection probe for the outside
    public ReflectionProbe exteriorReflectionProbe;
    // the environment reflection probe for the inside
    public ReflectionProbe interiorReflectionProbe;

    // the sun in the scene
    public GameObject sun;

    private void Start()
    {
        // subscibe to some actions
        // Subscribing in Start is early enough. UiManager fires the first scene selection only
        // after a 0.1 second delay.
        Main.GetManager<UiManager>().selectSceneAction += ChangeScene;
    }

    private void Update()
    {

    }

    /// <summary>
    /// Change the different graphical and ui parts so that the appearance of the scene can be changed.
    /// </summary>
    /// <param name="sceneName"></param>
    private void ChangeScene(string sceneName)
    {
        // if it has a dictionary entry
        if (backgroundDatas.ContainsKey(sceneName))
        {
            // set the skybox 
            skyMaterial.SetTexture("_Tex", backgroundDatas.Get(sceneName).cubemap);
            skyMaterial.SetColor("_Tint", backgroundDatas.Get(sceneName).skyColor);

            // set the ground/reflection
            groundMaterial.SetTexture("_Cubemap", backgroundDatas.Get(sceneName).cubemap);
            // The ground samples the same sky cubemap as the skybox, so the floor follows the
            // chosen background.
            groundMaterial.SetColor("_Color", backgroundDatas.Get(sceneName).groundColor);

            // for the skybox to really update take picture NOW!
            exteriorReflectionProbe.RenderProbe();
            // The probes are rendered after both materials change, so the reflections on the car
            // capture the new sky. A name with no entry skips all of this and keeps the previous
            // look.
            interiorReflectionProbe.RenderProbe();
        }
    }
}
