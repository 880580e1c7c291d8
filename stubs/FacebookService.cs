// Stand-in for the Facebook service that the score is posted to, which can't be had: keeps each post and answers it a frame later.
using System.Collections.Generic;
using UnityEngine;

public static class FacebookService
{
	public enum State { Waiting, Succeeded, Failed, Cancelled }

	public class Post
	{
		public string link;
		public string name;
		public string caption;
		public string description;
		public string message;
		public string picture;
		public byte[] photo;
		private int _postedInFrame;
		private bool _fails;
		private State _state = State.Waiting;

		internal Post(int postedInFrame, bool fails)
		{
			_postedInFrame = postedInFrame;
			_fails = fails;
		}

		/// <summary>Waiting in the frame it was posted in; from the next frame on, the answer.</summary>
		public State state
		{
			get
			{
				if (_state == State.Waiting && Time.frameCount > _postedInFrame) {
					_state = _fails ? State.Failed : State.Succeeded;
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
		Post post = new Post(Time.frameCount, failing);
		post.link = link;
		post.name = name;
		post.caption = caption;
		post.description = description;
		post.message = message;
		post.picture = picture;
		post.photo = photo;
		posts.Add(post);
		return post;
	}
}
