/*
 * Drives the sky through global shader properties whose IDs are cached in Awake. Each frame the
 * main camera's yaw is passed to shaders as a fraction of a turn, while only its pitch is applied
 * to the sky camera. ChangeSky swaps sky and cloud textures loaded through ResourcesRegister,
 * synchronously or in a coroutine, and records their keys so UnloadResources can clear the globals
 * and unregister them before the next change or on disable.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using PelreVio;

public class SkyController : MonoBehaviour
{
    public enum SkyType
    { 
        Cloudy,
        Vortex
    }

    /// <summary>
    /// Register keys loaded for the current sky; emptied by UnloadResources.
    /// </summary>
    private List<string> registedSkyResources;
    public static SkyController instance;
    public Transform skyCameraTransform;
    public Transform cloudTransform;
    private Transform mainCameraTransform;

    private int skyHash_BackGroundTexture;
    private int skyHash_BackGroundTexture_ST;
    private int skyHash_CloudTexture;
    private int skyHash_CloudTexture_ST;
    private int skyHash_CloudSpeed;
    private int skyHash_SkyHorizentalOffset;

    public float xAngleScale = 0.064f;
    public float xAngleDamping = 1f;

    void Awake()
    {
        instance = this;
        skyHash_SkyHorizentalOffset = Shader.PropertyToID("_SkyHorizentalOffset");
        skyHash_BackGroundTexture = Shader.PropertyToID("_SkyMainTex");
        skyHash_BackGroundTexture_ST = Shader.PropertyToID("_SkyMainTex_ST");
        skyHash_CloudTexture = Shader.PropertyToID("_CloudMainTex");
        skyHash_CloudTexture_ST = Shader.PropertyToID("_CloudMainTex_ST");
        skyHash_CloudSpeed= Shader.PropertyToID("_CloudSpeed");
        registedSkyResources = new List<string>();
    }

    void Start()
    {
        // Requires a camera tagged MainCamera when Start runs; ChangeMainCamera can redirect
        // tracking later.
        mainCameraTransform = Camera.main.transform;
    }
    void Update()
    {
       Vector3 oriEuler =  mainCameraTransform.eulerAngles;
       // Yaw becomes a 0..1 offset, e.g. 90 degrees gives 0.25.
       Shader.SetGlobalFloat(skyHash_SkyHorizentalOffset, oriEuler.y / 360f);
       // Yaw and roll are zeroed so the sky camera follows only the main camera's pitch.
       oriEuler.y = 0;
       oriEuler.z = 0;
       skyCameraTransform.localRotation = Quaternion.Euler(oriEuler);
    }
    void OnDisable()
    {
        UnloadResources();
        instance = null;
    }

    public void ChangeSky(int _groundID, string _newSkyTexturePath, string _newCloudTexturePath,Action _actionWhenFinished = null,bool _shouldAsnyc = false)
    {
        // Previous textures are unbound and their keys unregistered before any new load.
        UnloadResources();
        if (!_shouldAsnyc)
        {
            // Keys are built from the ground ID, e.g. ground 2 uses Sky2 and Cloud2.
            string keyForSky = "Sky" + _groundID.ToString();
            string keyForCloud = "Cloud" + _groundID.ToString();
            registedSkyResources.Add(keyForSky);
            registedSkyResources.Add(keyForCloud);
            Incoming.Script.ResourcesRegister.Regist<Texture2D>(keyForSky, _newSkyTexturePath);
            Incoming.Script.ResourcesRegister.Regist<Texture2D>(keyForCloud, _newCloudTexturePath);
            Shader.SetGlobalTexture(skyHash_BackGroundTexture, Incoming.Script.ResourcesRegister.GetOrigin(keyForSky) as Texture2D);
            // Texture ST vectors use Unity's tiling-then-offset layout: the sky tiles 0.25 by 8
            // with a vertical offset of -3.5.
            Shader.SetGlobalVector(skyHash_BackGroundTexture_ST, new Vector4(0.25f, 8f, 0f, -3.5f));
            Shader.SetGlobalTexture(skyHash_CloudTexture, Incoming.Script.ResourcesRegister.GetOrigin(keyForCloud) as Texture2D);
            Shader.SetGlobalVector(skyHash_CloudTexture_ST, new Vector4(0.25f, 1f, 0f, 0f));
            Color col;
            // Ground IDs 1 and 2 get their own camera background colors; any other ID uses the
            // default case.
            switch (_groundID)
            {
                case 1:
                    ColorUtility.TryParseHtmlString("#F4BA86FF", out col);
                    break;
                case 2:
                    ColorUtility.TryParseHtmlString("#55CEFFFF", out col);
                    break;
                default:
                    ColorUtility.TryParseHtmlString("#000000FF", out col);
                    break;
            }
            skyCameraTransform.GetComponent<Camera>().backgroundColor = col;
            if(_actionWhenFinished != null)
            {
                // The callback runs only after the textures and the color are set.
                _actionWhenFinished();
            }
        }
        else
        {
            StartCoroutine(ChangeSkyAsnyc(_groundID, _newSkyTexturePath, _newCloudTexturePath, _actionWhenFinished));
        }
    }

    IEnumerator ChangeSkyAsnyc(int _groundID, string _newSkyTexturePath, string _newCloudTexturePath,Action _actionWhenFinished = null)
    {
        string keyForSky = "Sky" + _groundID.ToString();
        string keyForCloud = "Cloud" + _groundID.ToString();
        // Keys are recorded before the loads start, so an unload after this point still
        // unregisters them.
        registedSkyResources.Add(keyForSky);
        registedSkyResources.Add(keyForCloud);
        yield return StartCoroutine(Incoming.Script.ResourcesRegister.RegistAsync<Texture2D>(keyForSky, _newSkyTexturePath));
        yield return StartCoroutine(Incoming.Script.ResourcesRegister.RegistAsync<Texture2D>(keyForCloud, _newCloudTexturePath));
        // Unlike the synchronous path, only the two textures are set; the ST vectors and camera
        // background color keep their previous values.
        Shader.SetGlobalTexture(skyHash_BackGroundTexture, Incoming.Script.ResourcesRegister.GetOrigin(keyForSky) as Texture2D);
        Shader.SetGlobalTexture(skyHash_CloudTexture, Incoming.Script.ResourcesRegister.GetOrigin(keyForCloud) as Texture2D);
        if (_actionWhenFinished != null)
        {
            _actionWhenFinished();
        }
    }
    private void UnloadResources()
    {
        Shader.SetGlobalTexture(skyHash_CloudTexture, null);
        Shader.SetGlobalTexture(skyHash_BackGroundTexture, null);
        for (int i = 0; i < registedSkyResources.Count; i++)
        {
            Incoming.Script.ResourcesRegister.UnRegist(registedSkyResources[i]);
        }
        registedSkyResources.Clear();
    }

    /// <summary>
    /// Rotation is given as Euler angles; _textureST replaces the cloud ST that ChangeSky set.
    /// </summary>
    public void ChangeCloudTextureSetting(Vector3 _pos,Vector3 _rotation,Vector3 _scale,Vector4 _textureST)
    {
        cloudTransform.position = _pos;
        cloudTransform.rotation = Quaternion.Euler(_rotation);
        cloudTransform.localScale = _scale;
        Shader.SetGlobalVector(skyHash_CloudTexture_ST,_textureST);
    }
    public void ChangeCloudSpeed(float _speed)
    {
        Shader.SetGlobalFloat(skyHash_CloudSpeed, _speed);
    }

    public void ChangeMainCamera(Camera _newCamera)
    {
        mainCameraTransform = _newCamera.transform;
    }
}
