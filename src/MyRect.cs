/// <summary>
/// The view rectangle of a stage, in the order its RectView text gives it. Right and top both
/// negative mark a fixed board.
/// </summary>
public class MyRect
{
    public float left;
    public float top;
    public float right;
    public float bottom;

    public MyRect(float left, float top, float right, float bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }
}
