// Stand-in for the Facebook service that the score is posted to, which can't be had: keeps each post and answers it a frame later.
using System.Collections.Generic;
using UnityEngine;

public static class FacebookService
{
	public enum State { Waiting, Succeeded, Failed, Cancelled }

	public class Post
	{
		public string link, name, caption, description, message, picture;
		public byte[] photo;
		internal int postedInFrame;
		internal bool fails;
		private State _state = State.Waiting;

		/// <summary>Waiting in the frame it was posted in; from the next frame on, the answer.</summary>
		public State state
		{
			get
			{
				if (_state == State.Waiting && Time.frameCount > postedInFrame) {
					_state = fails ? State.Failed : State.Succeeded;
				}
				return _state;
			}
		}

		/// <summary>Withdraws a post that has no answer yet.</summary>
		public void Cancel()
		{
			if (state == State.Waiting) {
				_state = State.Cancelled;
			}
		}
	}

	/// <summary>Stand-in only: every post, in order; a test may clear it.</summary>
	public static readonly List<Post> posts = new List<Post>();
	/// <summary>Stand-in only: while true, posts made are answered with a failure.</summary>
	public static bool failing;

	public static Post PostFeed(string link, string name, string caption, string description, string message, string picture, byte[] photo)
	{
		Post post = new Post {
			link = link, name = name, caption = caption, description = description, message = message, picture = picture,
			photo = photo, postedInFrame = Time.frameCount, fails = failing
		};
		posts.Add(post);
		return post;
	}
}
