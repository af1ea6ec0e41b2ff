/*
 * Returns true unless Unity reports the network as not reachable; no request is made.
 */
using UnityEngine;

namespace Utilities
{
    public static class ConnectionCheck
    {
        public static bool IsConnectionAvailable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
