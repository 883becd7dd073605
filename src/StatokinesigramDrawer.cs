using UnityEngine;

/// <summary>
/// Draws sway positions as a line that a render texture turns into the statokinesigram.
/// </summary>
public class StatokinesigramDrawer : MonoBehaviour
{
    public static StatokinesigramDrawer instance;

    public LineRenderer PositionsLineRenderer;
    public RenderTexture StatokinesigramRenderer;
    private readonly float canvasSize = 1000;
    /// <summary>
    /// Skips points closer than this to the last drawn one, to keep the line short.
    /// </summary>
    private readonly float minDistToDraw = 0.005f;

    /// <summary>
    /// Not reset by ClearPoints, so the first point of a trial is skipped if it lies near the
    /// previous trial's last point.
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
        if (Vector2.Distance(newPoint, lastPoint) > minDistToDraw)
        {
            AddPosition(newPoint);
            lastPoint = newPoint;
        }
    }

    private void AddPosition(Vector2 newPoint)
    {
        PositionsLineRenderer.positionCount++;
        // Input values around -1 to 1 map to -500 to 500 on the canvas.
        PositionsLineRenderer.SetPosition(PositionsLineRenderer.positionCount - 1, newPoint * canvasSize / 2);
    }

    public void ClearPoints()
    {
        PositionsLineRenderer.positionCount = 0;
    }
}
