/*
 * Focus rectangle size and offset, each settable as an integer.
 */
namespace Tutorial
{
	public interface IFocuser
	{
        int FocusWidth { get; set; }
        int FocusHeight { get; set; }
        int OffsetX { get; set; }
        int OffsetY { get; set; }
	}
}
