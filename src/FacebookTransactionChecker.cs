using UnityEngine;
using System;

/// <summary>
/// Posts a feed to Facebook and watches the post each frame until the service answers, then calls
/// the matching callback once.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Facebook/FacebookTransactionChecker")]
public class FacebookTransactionChecker : MonoBehaviour
{
	private FacebookService.Post _post;
	private Action _onSuccess;
	private Action _onFail;
	private Action _onCancel;
	
	/// <summary>
	/// The photo, when there is one, is posted as PNG.
	/// </summary>
	public void Initialize(Facebook_Feed feed, Texture2D photo, Action onSuccess, Action onFail, Action onCancel)
	{
		_onSuccess = onSuccess;
		_onFail = onFail;
		_onCancel = onCancel;
		byte[] photoBytes = (photo != null) ? photo.EncodeToPNG() : null;
		_post = FacebookService.PostFeed(feed.link, feed.name, feed.caption, feed.description, feed.message, feed.picture, photoBytes);
	}
	
	void Update()
	{
		if (_post == null) {
			return;
		}
		switch (_post.state) {
		case FacebookService.State.Succeeded:
			_post = null;
			_onSuccess();
			break;
		case FacebookService.State.Failed:
			_post = null;
			_onFail();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Withdraws a post still waiting for its answer, and calls the cancel callback also after a
	/// failure, so that the dialog showing the error can be closed.
	/// </summary>
	public void CancelTransaction()
	{
		if (_post != null) {
			_post.Cancel();
			_post = null;
		}
		_onCancel();
	}
}
