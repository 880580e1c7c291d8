/*
 * Renders a camera into a caller-supplied render texture outside the normal render order, then
 * reads that texture into a temporary Texture2D to encode PNG or JPEG bytes. The deferred calls
 * only record the camera, size and texture. LateUpdate does the render and, if a path was given,
 * writes a PNG there. IsScreenshotAvailable turns true in that LateUpdate, and the next LateUpdate
 * clears it unless another request is pending.
 */
using System;
using UnityEngine;

/// <summary>
/// 
/// Screenshooter
/// 
/// This is a utility class that can render a screenshot even of a non-dominant camera into a render texture
/// and read it back as PNG or JPEG. Screenshots can also be taken (and saved) deferred in LateUpdate.
/// 
/// </summary>
///  

[AddComponentMenu("TordeRel/Gfx/Screenshooter")]

public class Screenshooter : SingletonMonoBehaviour<Screenshooter>
{

    public const string PNG_FILE_ENDING = ".png";
    public const string JPEG_FILE_ENDING = ".jpeg";

    private bool _isTakingDeferredScreenshot = false;
    private bool _isSavingDeferredScreenshot = false;

    private Camera _deferredCamera;
    private string _deferredPath;
    private int _width;
    private int _height;
    private RenderTexture _renderTexture;
    private bool _isScreenshotAvailable = false;

    public static void TakeScreenshot(Camera camera, Vector2 size, 
                                      RenderTexture renderTexture) {
    	TakeScreenshot(camera, (int) size.x, (int) size.y, renderTexture);
    }

    public static void TakeScreenshot(Camera camera, 
                                      int width, int height, 
                                      RenderTexture renderTexture) {
		// The camera's own target and pixel rect are saved, so the camera is restored after the
		// off-screen render.
		RenderTexture camerasRenderTexture = camera.targetTexture;
		Rect cameraPixelRect =camera.pixelRect;
    	
		// A full viewport makes the render cover the whole target texture.
		camera.rect = new Rect(0, 0, 1, 1);
		camera.targetTexture = renderTexture;
		camera.Render();
		camera.targetTexture = camerasRenderTexture; 
		camera.pixelRect = cameraPixelRect;
		// ResetAspect makes the aspect ratio follow the restored rect again.
		camera.ResetAspect();
    }

    protected static Texture2D _GetRenderTextureAsTexture2D(int width, int height, 
                                                           RenderTexture renderTexture) {
    	// ReadPixels copies from the active render texture, so it is set before reading and
    	// cleared afterwards.
    	RenderTexture.active = renderTexture;
    	
    	Texture2D texture2d = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Reads a width-by-height region from the texture origin into the Texture2D starting at
        // pixel (0, 0).
        texture2d.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // Apply uploads the pixels; false skips mipmap generation.
        texture2d.Apply(false);
        
        RenderTexture.active = null;
        
        return texture2d;
    }

    public static byte[] GetRenderTextureAsPNG(Vector2 size,
                                               RenderTexture renderTexture) {
        return GetRenderTextureAsPNG((int) size.x, (int) size.y, 
                                     renderTexture);
    }
    
    public static byte[] GetRenderTextureAsPNG(int width, int height,
                                               RenderTexture renderTexture) {
       	Texture2D texture2d = _GetRenderTextureAsTexture2D(width, height, renderTexture);
        
        byte[] bytes = texture2d.EncodeToPNG();    
     
        // The temporary texture is destroyed once encoded, so only the byte array outlives the
        // call.
        UnityEngine.Object.DestroyObject(texture2d);
        
        return bytes;
    }

    public byte[] GetRenderTextureAsJPEG(Vector2 size,
                                         RenderTexture renderTexture, float JPEGQuality) {
        return GetRenderTextureAsJPEG((int) size.x, (int) size.y,
                                      renderTexture, JPEGQuality);
    }
    
    public static byte[] GetRenderTextureAsJPEG(int width, int height,
                                                RenderTexture renderTexture, float JPEGQuality) {
 		Texture2D texture2d = _GetRenderTextureAsTexture2D(width, height, renderTexture);

		JPGEncoder encoder = new JPGEncoder(texture2d, JPEGQuality);
		encoder.doEncoding();
        byte[] bytes = encoder.GetBytes();
        
        UnityEngine.Object.DestroyObject(texture2d);
        
        return bytes;
    }
    
    public void TakeScreenshotDeferred(Camera camera, int width, int height, RenderTexture renderTexture) {
	    _isTakingDeferredScreenshot = true;
	    // Clearing availability here stops a pending request from reporting an older screenshot as
	    // ready.
	    _isScreenshotAvailable = false;
	    _deferredCamera = camera;
	    _width = width;
	    _height =height;
	    _renderTexture = renderTexture;
    }
    
    public void TakeAndSaveScreenshotDeferred(Camera camera, string path, int width, int height, RenderTexture renderTexture) {
        TakeScreenshotDeferred(camera, width, height, renderTexture);
	    // Set after TakeScreenshotDeferred, so the path belongs to the same pending request.
	    _isSavingDeferredScreenshot = true;
	    _deferredPath = path;
    }
    
    public bool IsScreenshotAvailable() {
    	return _isScreenshotAvailable;
    }
    
    void LateUpdate () {
        if(_isTakingDeferredScreenshot) {
	        TakeScreenshot(_deferredCamera, _width, _height, _renderTexture);
	        _isTakingDeferredScreenshot = false;
	        _isScreenshotAvailable = true;
	        // Only the camera reference is dropped. Size and texture stay for the PNG read that
	        // follows.
	        _deferredCamera = null;
	        if(_isSavingDeferredScreenshot) {
		        byte[] pngBytes = GetRenderTextureAsPNG(_width, _height, _renderTexture);
		        // The write happens synchronously inside LateUpdate, and File.WriteAllBytes
		        // replaces an existing file.
		        System.IO.File.WriteAllBytes(_deferredPath, pngBytes);		        
		        _isSavingDeferredScreenshot = false;
	        }
        }
        else {
	        // Clearing the flag on a frame with no pending request makes availability last from
	        // one LateUpdate to the next.
	        _isScreenshotAvailable = false;
	       
        }
    }
}
