// Stand-in for the outside JPEG encoder script (JPGEncoder): encodes a texture at a quality through StbImageWriteSharp.
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class JPGEncoder
{
	private readonly Texture2D _texture;
	private readonly float _quality;
	private byte[] _bytes;

	public JPGEncoder(Texture2D texture, float quality)
	{
		_texture = texture;
		_quality = quality;
	}

	public void doEncoding()
	{
		using (MemoryStream stream = new MemoryStream()) {
			new ImageWriter().WriteJpg(_texture._GetRGBTopRowFirst(), _texture.width, _texture.height, ColorComponents.RedGreenBlue, stream, (int)_quality);
			_bytes = stream.ToArray();
		}
	}

	public byte[] GetBytes()
	{
		return _bytes;
	}
}
