/*
 * Builds a loading panel from the "UI/HttpLoadingPanel" prefab the first time it is shown,
 * parenting it under the main panel or the "UI" object. Showing it turns off key control; hiding
 * turns key control back on and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
public class HttpLoadingPanel : PanelBase
{
    private static HttpLoadingPanel _instance;
    public static HttpLoadingPanel GetInstance()
    {
        if(_instance == null)
        {
            _instance = new HttpLoadingPanel();
        }
        return _instance;
    }
    public void Init(Transform t)
    {
        transform = t;
    }

    public override void Show(bool b)
    {
        if(transform == null)
        {
            Transform parent;
            // Falls back to the scene's "UI" object when the main panel has no transform yet.
            if(MainPanel.GetInstance().transform != null)
            {
                parent = MainPanel.GetInstance().transform;
            }
            else
            {
                parent = GameObject.Find("UI").transform;
            }
            GameObject panelObj = Resources.Load("UI/HttpLoadingPanel") as GameObject;
            GameObject go = GameObject.Instantiate(panelObj) as GameObject;
            go.SetActive(false);
            go.transform.SetParent(parent);
            go.name = "HttpLoadingPanel";
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            Init(go.transform); 
        }
        base.Show(b);
        if (b)
        {
            UIControl.CanResponseKeyControlUITV = false;
        }
        else
        {
            UIControl.CanResponseKeyControlUITV = true;
            // Unity's null comparison makes a destroyed transform compare equal to null, so the
            // next Show(true) builds the panel again.
            GameObject.DestroyImmediate(transform.gameObject);
        }
    }
}
