using UnityEngine;

public class kLoadingController : KNGUIController {

    KLoadingWidget _lw;

	// Use this for initialization
	void Start () 
    {
        // If the widget is not a KLoadingWidget, `as` gives null and Open is skipped.
        _lw = KNGUIController.Instance.CreateWidget("KLoadingWidget", false) as KLoadingWidget;
        if (_lw)
            _lw.Open();
                 
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}
}
