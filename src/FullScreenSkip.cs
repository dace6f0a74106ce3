/*
 * Puts this GUITexture skip button in one of four randomly chosen screen corners at start by
 * moving its pixel inset.
 */
using UnityEngine;

public class FullScreenSkip :MonoBehaviour 
{
    // Use this for initialization
    void Start ()
    {
        Vector2 pos = Vector2.zero;
        // The integer overload of Random.Range excludes the upper bound, so corner is 1 to 4 and a
        // case always matches. For example, on an 800x480 screen case 2 gives x = 800 - 133 = 667
        // and y = 48.
        int corner = Random.Range(1, 5);

        switch(corner)
        {
            case 1:
                pos.x = Screen.width/9;
                pos.y = Screen.height/10;
                break;
            case 2:
                pos.x = Screen.width - Screen.width/6;
                pos.y = Screen.height/10;
                break;
            case 3:
                pos.x = Screen.width/7;
                pos.y = Screen.height - Screen.height/15;
                break;
            case 4:
                pos.x = Screen.width - Screen.width/6;
                pos.y = Screen.height - Screen.height/15;
                break;
        }
        Debug.Log("Position " + pos.ToString());
        Rect inset = guiTexture.pixelInset;
        inset.x = pos.x;
        inset.y = pos.y;

        guiTexture.pixelInset = inset;
    }
    
    // Update is called once per frame
    void Update () 
    {

    }
    
    void  OnMouseDown()
    {
        Debug.Log("clicked On MouseDown " + this.gameObject.name);
    }
    
}
