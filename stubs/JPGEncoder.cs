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
		int width = _texture.width;
		int height = _texture.height;
		Color[] pixels = _texture.GetPixels();
		byte[] rgb = new byte[width * height * 3];
		// The texture's rows run bottom first, the image's top first.
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				Color c = pixels[(height - 1 - y) * width + x];
				int i = (y * width + x) * 3;
				rgb[i] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255);
				rgb[i + 1] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255);
				rgb[i + 2] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255);
			}
		}
		using (MemoryStream stream = new MemoryStream()) {
			new ImageWriter().WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, stream, (int)_quality);
			_bytes = stream.ToArray();
		}
	}

	public byte[] GetBytes()
	{
		return _bytes;
	}
}
