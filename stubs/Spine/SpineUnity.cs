/* Stand-in for the Spine Unity runtime (namespace Spine.Unity): skeleton components holding a placeholder Skeleton
   and an AnimationState that their Update advances with Time.deltaTime; no skeleton assets or rendering. */
using UnityEngine;

namespace Spine.Unity
{
    public class AtlasAsset
    {
        public Material[] materials = new Material[0];
    }

    public class SkeletonDataAsset
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];
        private SkeletonData _data;

        public SkeletonData GetSkeletonData(bool quiet) => _data ?? (_data = new SkeletonData());
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        private SkeletonData _data;
        private Skeleton _skeleton;

        public Skeleton skeleton { get { if (_skeleton == null) Initialize(false); return _skeleton; } }
        public Skeleton Skeleton => skeleton;

        /// Builds the skeleton (again if overwrite) from the data asset, or from blank data of its own.
        public virtual void Initialize(bool overwrite)
        {
            if (_skeleton != null && !overwrite) return;
            _data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : _data ?? new SkeletonData();
            _skeleton = new Skeleton(_data);
        }

        internal SkeletonData Data => _data;
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        private AnimationState _state;

        public AnimationState state { get { if (_state == null) Initialize(false); return _state; } }
        public AnimationState AnimationState => state;

        public override void Initialize(bool overwrite)
        {
            if (_state != null && !overwrite) return;
            base.Initialize(overwrite);
            _state = new AnimationState(Data);
        }

        private void Update()
        {
            _state?.Update(Time.deltaTime);
        }
    }

    /// UI variant; a plain behaviour here (nothing is drawn).
    public class SkeletonGraphic : MonoBehaviour
    {
        private SkeletonData _data;
        private Skeleton _skeleton;
        private AnimationState _state;

        public Skeleton Skeleton { get { if (_skeleton == null) Initialize(false); return _skeleton; } }
        public AnimationState AnimationState { get { if (_state == null) Initialize(false); return _state; } }

        public void Initialize(bool overwrite)
        {
            if (_skeleton != null && !overwrite) return;
            _data = _data ?? new SkeletonData();
            _skeleton = new Skeleton(_data);
            _state = new AnimationState(_data);
        }

        private void Update()
        {
            _state?.Update(Time.deltaTime);
        }
    }
}
