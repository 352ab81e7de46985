/*
 * Polls Camera.main every frame and raises OnCameraChange, with a null argument, whenever it
 * differs from the camera last seen.
 */
using UnityEngine;
using JaltaBex.Client;
using UnityEngine.EventSystems;
using JaltaBex.Shared.Bl.Maps;
using JaltaBex.Shared.Bl.Tilemaps;
public class CamerasController : MonoBehaviour
{
    private Camera _mainCamera;
    /// <summary>
    /// The no-op default handler lets Update raise the event without a null check.
    /// </summary>
    public event EventListener OnCameraChange = (a, b) => { return; };
  
    private void Awake()
    {

    }
   
    private void Update()
    {
        if (_mainCamera != Camera.main)
        {
            _mainCamera = Camera.main;
            OnCameraChange(this, null);
        }
    }
}
