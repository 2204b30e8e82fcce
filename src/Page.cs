/*
 * Base class for a UI page managed by a PageSet. Push, dialog push and pop are delegated to the
 * assigned set, and Show and Hide raise the Shown and Hidden callbacks for subclasses and
 * listeners. Enabling input works through an optional CanvasGroup on the same object.
 */
using UnityEngine;

public class Page : MonoBehaviour
{
    /// <summary>
    /// Assigned from outside through the PageSet property. Push, PushDialog and Pop dereference it,
    /// so it must be set first.
    /// </summary>
    PageSet m_PageSet;  
    
    public PageEventHandler Shown;
    public PageEventHandler Hidden;
    
    public bool StayActiveInStack;

    bool m_AsDialog;
    bool m_EnableBackKey;

	// Use this for initialization
	protected virtual void Awake()
    {
	}

    protected virtual void Start ()
    {

	}
	
    // Properties

    public PageSet PageSet
    {
        get
        {
            return m_PageSet;
        }
        set
        {
            m_PageSet = value;
        }
    }

    public bool AsDialog
    {
        get
        {
            return m_AsDialog;
        }
        set
        {
            m_AsDialog = value;
        }
    }

    public bool EnableBackKey
    {
        get
        {
            return m_EnableBackKey;
        }
        set
        {
            m_EnableBackKey = value;
        }
    }

    public bool EnableInput
    {
        get
        {
            // Without a CanvasGroup, input reads as enabled and the setter does nothing. With one,
            // both interactable and blocksRaycasts follow the value.
            CanvasGroup uiCanvasGroup = this.GetComponent<CanvasGroup>();
            if (uiCanvasGroup != null)
            {
                return uiCanvasGroup.interactable;
            }
            return true;
        }
        set
        {
            CanvasGroup uiCanvasGroup = this.GetComponent<CanvasGroup>();
            if (uiCanvasGroup != null)
            {
                uiCanvasGroup.interactable = value;
                uiCanvasGroup.blocksRaycasts = value;
            }        
        }
    }

    public virtual string FriendlyName
    {
        get
        {
            // Strips a trailing "Page": an object named MainMenuPage yields MainMenu, while
            // Settings stays as it is.
            return this.name.EndsWith("Page") ? base.name.Remove( base.name.Length-4 , 4 ):base.name;
        }
    }

    // Methods

    public void SetLayers(GameObject go, int layer)
    {
        // The true argument includes inactive children, so the whole subtree moves to the layer.
        foreach (var t in go.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = layer;
        }
    }

    public virtual void PushDialog()
    {
        m_PageSet.PushDialog(this);
    }

    public virtual void Push()
    {
        m_PageSet.Push(this);
    }

    public virtual void Pop()
    {
        // Only the top page may pop the set; calls from any other page are ignored.
        if (m_PageSet.CurrentPage != this)
        {
            return;
        }

        m_PageSet.Pop();
    }

    public virtual void Show()
    {
        if (Shown != null)
        {
            Shown(this);
        }
    }

    public virtual void ForceRedraw()
    {
        var panel = this.gameObject.GetComponent<UIPanel>();
        if( panel != null )
        {
            panel.Refresh();
        }
    }

    public virtual void Hide()
    {
        if (Hidden != null)
        {
            Hidden(this);
        }   
    }

    // Update is called once per frame
    protected virtual void Update()
    {
    }

}
