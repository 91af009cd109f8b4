/*
 * Binds the shared StreamingBuilder to a DesktopClub; only this assembly constructs it.
 */
namespace JalmeTro.ClubAccounting.Desktop
{
	public sealed class DesktopStreamingBuilder : StreamingBuilder
    {
        internal DesktopStreamingBuilder(DesktopClub club): base(club){}
    }
}
