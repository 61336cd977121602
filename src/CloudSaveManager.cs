using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;

/// <summary>
/// Keeps the game's data under one cloud key and passes initialise, sync and external-change
/// results to the callbacks given to Initialize.
/// </summary>
public class CloudSaveManager : MonoBehaviour
{
	// OBSERVATIONS
	// 1. We haven't used concrete class object (NPBinding.CloudServices.CloudData), but Setting/Getting the values with same key leads to unexpected errors to the reserved keys
	// 2. Check more by storing data at single key (WZC_DATA_KEY) with inspecting what are the changes that are being retrieved when we login with another account
	// 3. Changes made on cloud key are captured only when the key value store observer is set
	private const string WZC_DATA_KEY = "com.velrovo.wzc";

	/// <summary>
	/// Handlers are attached while the component is enabled and detached in OnDisable, so a
	/// disabled manager receives no cloud events.
	/// </summary>
	void OnEnable ()
	{
		// Register for events
		CloudServices.KeyValueStoreDidInitialiseEvent += onInitializeCompleted;
		CloudServices.KeyValueStoreDidSynchroniseEvent += OnKeyValueStoreDidSynchronise;
		CloudServices.KeyValueStoreDidChangeExternallyEvent += OnKeyValueStoreChanged;
	}
	
	void OnDisable ()
	{
		// Un-Register for events
		CloudServices.KeyValueStoreDidInitialiseEvent -= onInitializeCompleted;
		CloudServices.KeyValueStoreDidSynchroniseEvent -= OnKeyValueStoreDidSynchronise;		
		CloudServices.KeyValueStoreDidChangeExternallyEvent -= OnKeyValueStoreChanged;
    }

    /// <summary>
    /// The callbacks start as empty delegates so events that fire before Initialize do not throw on
    /// a null call.
    /// </summary>
    private System.Action<bool> onInitializedFinished = delegate(bool success) {};
    private System.Action<bool> onSyncFinished = delegate(bool suceess) {};
    private System.Action<eCloudDataStoreValueChangeReason, string> onValueChangedConflict = delegate(eCloudDataStoreValueChangeReason reason, string serverGetString) {};

    //Login시에 초기화 후 호출한다.
    public void Initialize(System.Action<bool> onInitializedFinished)
    {
        // This overload replaces only the initialise callback; the sync and change callbacks keep
        // their earlier values.
        this.onInitializedFinished = onInitializedFinished;

        NPBinding.CloudServices.Initialise ();
    }

	// Use this for initialization
    public void Initialize(System.Action<bool> onInitializedFinished, System.Action<bool> onSyncFinished, System.Action<eCloudDataStoreValueChangeReason, string> onValueChangedConflict)
    {        
        this.onInitializedFinished = onInitializedFinished;
        this.onSyncFinished = onSyncFinished;
        this.onValueChangedConflict = onValueChangedConflict;
       
		NPBinding.CloudServices.Initialise ();
	}
	
	public void onInitializeCompleted (bool isSuccess)
    {
        if(isSuccess)
        {
            onInitializedFinished(true);
        }
        else
        {
            onInitializedFinished(false);
        }
    }
	
	private void OnKeyValueStoreDidSynchronise (bool _IsSuccess)
    {
        if (_IsSuccess)
        {
            //Cloud에서 동기화를 시키는게 응답이 오면 클라우드로 부터 Setring시킨다.
            onSyncFinished(true);
        }
        else
        {
            onSyncFinished(false);
        }
    }
	


    public void SetInitializeCallback(System.Action<bool> onInitializedFinished)
    {
        this.onInitializedFinished = onInitializedFinished;
    }

    public void SetSynchroniseCallback(System.Action<bool> onSyncFinished, System.Action<eCloudDataStoreValueChangeReason, string> onValueChangedConflict)
    {
        this.onSyncFinished = onSyncFinished;
        this.onValueChangedConflict = onValueChangedConflict;
    }

    //로그인시에는 초기화 하면서 동기화를 시켰으므로 원할한 싱크를 위해 사용자의 동기화 요청을 별도로 진행시킨다.
    public void SynchroniseManually()
    {
        NPBinding.CloudServices.Synchronise();
    }

    private void OnKeyValueStoreChanged(eCloudDataStoreValueChangeReason _Reason, string[] _ChangedKeys)
    {
        if (_ChangedKeys != null)
        {
            // Only the first changed key is read, so this assumes WZC_DATA_KEY is the one key in
            // use.
            string serverGetString = NPBinding.CloudServices.GetString(_ChangedKeys[0]);

            // Every listed reason gets the same callback with the reason attached; a reason not
            // listed here is dropped.
            if (_Reason == eCloudDataStoreValueChangeReason.SERVER_CHANGE)
            {
                onValueChangedConflict(_Reason, serverGetString);
            }
            else if (_Reason == eCloudDataStoreValueChangeReason.INITIAL_SYNC_CHANGE)
            {
                onValueChangedConflict(_Reason, serverGetString);
            }
            else if (_Reason == eCloudDataStoreValueChangeReason.ACCOUNT_CHANGE)
            {
                onValueChangedConflict(_Reason, serverGetString);
            }
            else if (_Reason == eCloudDataStoreValueChangeReason.QUOTA_VIOLATION_CHANGE)
            {
                onValueChangedConflict(_Reason, serverGetString);
            }
        }
    }

    public void SetString(string data)
    {
        // Always writes under WZC_DATA_KEY and overwrites the previous value.
        NPBinding.CloudServices.SetString (WZC_DATA_KEY, data);
    }
	

	
	public string GetString ()
    {
		return NPBinding.CloudServices.GetString(WZC_DATA_KEY);
	}

    private void RemoveKey(string cloudKey)
    {
        NPBinding.CloudServices.RemoveKey(cloudKey);
    }	
}
