/*
 * Calls DontDestroyOnLoad at Start, so its game object and any components on it carry over across
 * scene loads.
 */
using Newtonsoft.Json.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

    /// <summary>
    /// Singelton class intialized as a part of the First Scene - SceneLoader
    /// </summary>
    public class SocketController : MonoBehaviour
    {
        void Start()
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }
