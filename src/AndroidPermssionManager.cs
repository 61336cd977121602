using UnityEngine;
using System;

public class AndroidPermssionManager : MonoBehaviour {

	// Use this for initialization
    
    
	void Start () {
       
	}
    

    Action cbOnPermmissionsSetComplete = null;
    /// <summary>
    /// Does nothing: the completion callback is never called, so callers waiting on it will never
    /// continue.
    /// </summary>
    public void CheckPermission(Action onPermissionSetComplete, Action<Action> previousCheckPermission)
    {
    }
    
    public void RequestPermission()
    {
    }

    public bool IsShouldShowRequestPermissions()
    {
        return false;
    }
}
