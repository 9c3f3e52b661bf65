/*
 * Loads an ad at start and, on Escape, hands the back press to StartAppWrapper, quitting the
 * application when it returns false.
 */
using UnityEngine;
 
public class StartAppBackPlugin : MonoBehaviour
{   
    void Start ()
    {
        StartApp.StartAppWrapper.loadAd();
    }
     
    void Update ()
    {
        if (Input.GetKeyUp(KeyCode.Escape)) 
        {
            if (!StartApp.StartAppWrapper.onBackPressed(gameObject.name))
            {
                exit();
            }
        }
    }
    
    private void exit ()
    {
        Application.Quit();
    }
}
