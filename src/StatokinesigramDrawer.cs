/*
 * Draws the statokinesigram as a line through sampled positions, one vertex per accepted point,
 * and clears it between trials; DataOutputManager copies this line's render texture into each
 * trial's image.
 */
using UnityEngine;

public class StatokinesigramDrawer : MonoBehaviour
{
    public static StatokinesigramDrawer instance;

    public LineRenderer PositionsLineRenderer;
    public RenderTexture StatokinesigramRenderer;
    private readonly float canvasSize = 1000;
    private readonly float minDistToDraw = 0.005f;

    /// <summary>
    /// The last drawn point; the first point after ClearPoints is always drawn.
    /// </summary>
    private Vector2 lastPoint;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public void DrawPoint(Vector2 newPoint)
    {
        // Points within 0.005 of the last drawn one are dropped, so a subject standing still adds
        // no vertices.
        if (PositionsLineRenderer.positionCount == 0 || Vector2.Distance(newPoint, lastPoint) > minDistToDraw)
        {
            AddPosition(newPoint);
            lastPoint = newPoint;
        }
    }

    private void AddPosition(Vector2 newPoint)
    {
        PositionsLineRenderer.positionCount++;
        // Scales by canvasSize/2 = 500, e.g. (0.2, -0.1) becomes (100, -50).
        PositionsLineRenderer.SetPosition(PositionsLineRenderer.positionCount - 1, newPoint * canvasSize / 2);
    }

    public void ClearPoints()
    {
        PositionsLineRenderer.positionCount = 0;
    }
}
