/// <summary>
/// How a new animation replaces the current one.
/// </summary>
public enum AnimationType
{
	Play,		//! Instant
	CrossFade,	//! linear over seconds
	CrossFadeQueued, //! queue until current over, then crossfade
}
