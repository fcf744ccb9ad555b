// Stands in for Google's licence verification server (License Verification Library). It always refuses: no copy here
// holds a licence.
using System;

public static class LicenseServer
{
    public enum Response
    {
        Licensed,
        NotLicensed
    }

    /// Asks whether the app is licensed to this device's user; the answer comes through the callback.
    public static void CheckAccess(Action<Response> callback)
    {
        callback(Response.NotLicensed);
    }
}
