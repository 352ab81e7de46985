/*
 * Spawns one lightning line per item, growing from Sun toward the item, while each line's material
 * scrolls its texture offset.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class VfxTest : MonoBehaviour
{
    
    public List<Transform> Items;
    public Transform Sun;
    public GameObject LightningPrefab;
    // Start is called before the first frame update
    void Start()
    {
        foreach (Transform item in Items)
        {
            var lightning = Instantiate(LightningPrefab).GetComponent<LineRenderer>();

            StartCoroutine(ChangeLength(lightning, item.position));
            ChangeOffset(lightning.material);
        }
    }

    IEnumerator ChangeLength(LineRenderer lineRenderer, Vector3 position)
    {
        lineRenderer.positionCount = 2;
        
        float startTime = Time.time;
        float time = 2.0f;
        // time shrinks by each frame's delta while elapsed grows, so the loop ends after roughly
        // one second, not two. E.g. at 60 fps, 0.5 s in, time is about 1.5 and t about 0.33.
        while (Time.time - startTime < time)
        {
            time -= Time.deltaTime;
            float t = (Time.time - startTime) / time;
            
            Vector3 coordinate = Vector3.Lerp(Sun.position, position, t);
            float lineWidth = Mathf.Clamp01(t);
            lineRenderer.startWidth = lineWidth;
            lineRenderer.endWidth = lineWidth;
            lineRenderer.SetPositions(new Vector3[] {Sun.position, coordinate});
            yield return null;
        }
    }

    private void ChangeOffset(Material material)
    {
        // Scrolls the main texture offset to x -25 over 40 seconds. lightning.material gives each
        // line its own material instance.
        material.DOOffset(new Vector2(-25, 0), 40);
    }
}
