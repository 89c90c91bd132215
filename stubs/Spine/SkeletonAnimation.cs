// Stand-in for the Spine runtime (Spine.Unity): a skeleton keeps the animation asked of it; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : Object
    {
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public bool loop;
        public string AnimationName;

        public static SkeletonAnimation AddToGameObject(GameObject gameObject, SkeletonDataAsset skeletonDataAsset)
        {
            return gameObject.AddComponent<SkeletonAnimation>();
        }
    }
}
