// Stand-in for the audio library's AudioController, which can't be had: a sound device that keeps the names it was asked to play.
using System.Collections.Generic;

public static class AudioController
{
	/// <summary>Stand-in only: every sound played, in order; a test may clear it.</summary>
	public static readonly List<string> played = new List<string>();

	public static void Play(string name)
	{
		played.Add(name);
	}
}
