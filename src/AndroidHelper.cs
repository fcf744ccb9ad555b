using UnityEngine;

/// <summary>
/// Storage and permission queries that ask Android on an Android device. This build runs on no Android device:
/// its one storage, local and external, is the persistent data path, and no Android permission is granted.
/// </summary>
public static class AndroidHelper {

    public static string GetLocalPersistantDataPath() {
        return Application.persistentDataPath;
    }

    public static string GetExternalStorageDirectory() {
        return Application.persistentDataPath;
    }

    public static bool CheckSelfPermission(string permission) {
        return false;
    }
}
