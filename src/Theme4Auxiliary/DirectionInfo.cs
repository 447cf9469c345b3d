/*
 * Read-only from outside: an int_vector2 offset, a float angle and a text string, set once in the
 * constructor.
 */
namespace Theme4Auxiliary
{
    public class DirectionInfo
    {
        public DirectionInfo(int_vector2 offset, float angle, string text)
        {
            Offset = offset;
            Angle = angle;
            Text = text;
        }

        public int_vector2 Offset { get; private set; }
        public float Angle { get; private set; }
        public string Text { get; private set; }
    }
}
