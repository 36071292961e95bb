/*
 * Enum naming four ways a pool may order its objects; no behaviour lives here.
 */
using UnityEngine;

namespace MoreMountains.Tools
{
    public enum PoolingMethods { OriginalOrder, OriginalOrderSequential, RandomBetweenObjects, RandomPoolSizeBased };
}
