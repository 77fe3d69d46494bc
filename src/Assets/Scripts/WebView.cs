/*
 * Drives an Android web view through a Java plugin object, created when the task awakes and
 * released when it is destroyed. The plugin is static, so every WebView instance shares it. Each
 * call returns without effect while the plugin is null.
 */
using UnityEngine; 

namespace Evlelia
{
public class WebView : Task
{ 
    /// <summary>
    /// This is null before Initialize runs and after Destroy runs.
    /// </summary>
    static AndroidJavaObject plugin; 
    static AndroidJavaClass unityPlayer; 

    static WebView sInstance = null;

    public override void OnAwake()
    {
        base.OnAwake();
        Initialize();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        Destroy();
    }

    public void Initialize() 
    { 
        plugin = new AndroidJavaObject("net.gree.unitywebview.WebViewPlugin"); 
        plugin.Call("Init", "WebView");
    } 

    public void Destroy()
    {
        // The static Destroy is called on the plugin class before the Java reference is disposed
        // and cleared.
        plugin.CallStatic("Destroy");
        plugin.Dispose();
        plugin = null;
        Object.Destroy(sInstance);
        sInstance = null;
    }

    public void SetURL(string url) 
    { 
        if (plugin == null) { 
			return; 
		} 
        plugin.Call("LoadURL", url); 
        // Loading a page also makes the view visible.
        SetVisibility(true);
    } 
     
    public void SetVisibility(bool visibility) 
    { 
        if (plugin == null) { 
			return; 
		} 
        plugin.Call("SetVisibility", visibility); 
    } 
     
    public void GoBack() 
    { 
        if (plugin == null) { 
			return; 
		} 
        plugin.Call("GoBack"); 
    } 
     
    public bool CanGoBack() 
    { 
        if (plugin == null) { 
            return false; 
        } 
        return plugin.Call<bool>("CanGoBack"); 
    }
     
    public void SetMargins(int left, int top, int right, int bottom, bool land = true)
    { 
        if (plugin == null) { 
            return; 
        }

        // Every margin is halved before it is sent to the plugin.
        plugin.Call("SetMargins", left/2, top/2, right/2, bottom/2);
    } 

    public void ArrangeScreen(int left, int top, int right, int bottom, float scale) { 
        if (plugin == null) { 
            return; 
        } 
        
        // Turns offsets measured from the screen centre into pixels. For example, a width of 1080
        // with left -200 and scale 0.5 gives 540 - 400 = 140.
        left = (int)((Screen.width / 2) + (left / scale));
        top = (int)((Screen.height / 2) + (top / scale));
        right = (int)((Screen.width / 2) + (right / scale));
        bottom = (int)((Screen.height / 2) + (bottom / scale));
        // The plugin receives a position plus a width and height, not a right edge and bottom
        // edge.
        plugin.Call("ArrangeScreen", left, top, right - left, bottom - top);
    } 
     
    public void SetBaseColor(float red, float green, float blue, float alpha) 
    { 
        if (plugin == null) { 
			return; 
		} 
        // Each channel from 0 to 1 is mapped to 0 to 255 and truncated, so 0.5 becomes 127.
        plugin.Call("SetBaseColor", (int)(red*255.0f), (int)(green*255.0f), (int)(blue*255.0f), (int)(alpha*255.0f)); 
    } 
}

}
