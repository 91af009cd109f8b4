using JalmeTro.Util;

namespace JalmeTro.ClubAccounting.Desktop
{
	/// <summary>
	/// Streaming loader for a club kept on the desktop.
	/// </summary>
	public sealed class DesktopStreamingLoader : StreamingLoader
	{
		/// <summary>
		/// Internal, so only this assembly creates it; the club passes to the base loader.
		/// </summary>
		internal DesktopStreamingLoader(DesktopClub club) : base(club)
		{
		}
	} // class DesktopStreamingLoader
} // namespace JalmeTro.ClubAccounting.Desktop
