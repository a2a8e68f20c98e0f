/*
 * Ending screen states; GameScale opens END1 for END_NOT_FINISHED and END2 for END_FINISHED.
 */
namespace Scale.END
{
    public enum END_STATE
    {
        END1 = 0,
        END2,
        FADE
    }
}
