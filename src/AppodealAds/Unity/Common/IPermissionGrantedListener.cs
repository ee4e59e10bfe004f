/*
 * Declares callbacks that each receive an integer result for a storage-write or coarse-location
 * permission request.
 */
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }
}
