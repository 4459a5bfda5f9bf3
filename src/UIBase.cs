/*
 * Base panel that shows or hides itself by toggling its GameObject; Refresh is empty here, and all
 * three methods are virtual.
 */
using UnityEngine;
using Util;

public class UIBase : MonoBehaviour
{
    public UIType type;

    virtual public void Show()
    { 
        this.gameObject.SetActive(true);
        Debug.Log("Show" + this.name);
    }

    virtual public void Refresh()
    { 
    
    }

    virtual public void Hide()
    { 
        this.gameObject.SetActive(false);
    }
}
