// Stand-in for the zneGif plugin (animated GIFs on a GUITexture): the clip only checks the GIF header
// (GIF87a/GIF89a); no frames are decoded or drawn.
using System.IO;
using System.Text;
using UnityEngine;

public class zneGifClip
{
    private readonly bool error;

    public zneGifClip(byte[] bytes)
    {
        string header = bytes.Length >= 6 ? Encoding.ASCII.GetString(bytes, 0, 6) : string.Empty;
        error = header != "GIF87a" && header != "GIF89a";
    }

    public bool HasError() { return error; }
}

public class zneGifComponent : MonoBehaviour
{
    public zneGifClip _clip;

    public void LoadGifClipByStream(Stream stream)
    {
        var memory = new MemoryStream();
        stream.CopyTo(memory);
        _clip = new zneGifClip(memory.ToArray());
        Debug.Log("gif loaded" + (_clip.HasError() ? " with error" : ""));
    }

    public void Play() { }
    public void Pause() { }
}

public class zneGifAnimation : MonoBehaviour { }
