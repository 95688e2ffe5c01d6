/*
 * Declares an empty billing demo on the disabled-feature demo base.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
    public class BillingDemo : NPDisabledFeatureDemo
    {
        
    }
}
