/*
 * Draws the trace for GameController's chain: a LineRenderer joins the chips, and sprite markers
 * sit on them. createDots must run first, because it makes the pooled middle dots and the
 * lineLayer parent that UpdateLine and ClearLine use. Hidden markers are parked at (-300, -300).
 */
using System.Collections;
using UnityEngine;

public class LineController : MonoBehaviour
{
    public GameObject lineDot;
    public GameObject lineStart;
    public GameObject lineEnd;
    private AudioSource soundPlay;
    private LineRenderer traceLine;
    private GameObject lineLayer;
    // Start is called before the first frame update
    void Start()
    {
        soundPlay = GetComponent<AudioSource>();
        traceLine = GetComponent<LineRenderer>();
    }

    public void createDots(int i) {
        lineLayer = new GameObject();
        for (; i > 0; i--)
        {
            GameObject dot = Instantiate(lineDot);
            dot.transform.position = new Vector3(-300, -300, -10);
            dot.transform.parent = lineLayer.transform;
        }
    }

    public void UpdateLine(ArrayList line)
    {
        ClearLine();
        traceLine.SetVertexCount(line.Count);
        
        if (line.Count > 0)
        {
            // The sound plays on every update with a non-empty chain, including a step back.
            soundPlay.Play();
        }

        // Red until the chain has three chips, the length endSearch needs to score it.
        if (line.Count <= 2) { 
            traceLine.endColor = traceLine.startColor = Color.red;
        }
        else { 
            traceLine.endColor = traceLine.startColor = Color.green;
        }

        for (int i = 0; i < line.Count; i++)
        {
            traceLine.SetPosition(i, (line[i] as GameObject).transform.localPosition);
            GameObject currentDot;
            if (i == 0) {
                currentDot = lineStart;
            }
            else if (i == line.Count - 1) {
                currentDot = lineEnd;
            }
            else {
                // Middle chip i reuses pool child i. The pool is sized to the board, so any chain
                // fits.
                currentDot = lineLayer.transform.GetChild(i).gameObject;
            }
            currentDot.GetComponent<SpriteRenderer>().color = traceLine.startColor;
            currentDot.transform.position = (line[i] as GameObject).transform.position;
        }
    }

    public void ClearLine() {
        lineEnd.transform.position = new Vector3(-300, -300, -10);
        lineStart.transform.position = new Vector3(-300, -300, -10);
        for (int i = lineLayer.transform.childCount-1; i >= 0; i--)
        {
            lineLayer.transform.GetChild(i).position=new Vector3(-300, -300, -10);
        }
    }
}
