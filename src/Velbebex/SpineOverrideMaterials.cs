/*
 * Swaps materials on a Spine skeleton's renderer just before it draws, in edit mode too: each
 * AtlasMaterialOverride pairs original materials with replacements by index, and any renderer
 * material equal to an original is replaced. Reset fills one pair of arrays per atlas of the
 * skeleton data, each starting mapped to itself.
 */
using System;
using Spine.Unity;
using UnityEngine;

namespace Velbebex
{
    [RequireComponent(typeof(SkeletonRenderer))]
    [RequireComponent(typeof(MeshRenderer))]
    [ExecuteInEditMode]
    public class SpineOverrideMaterials : MonoBehaviour
    {
        /// <summary>
        /// OriginalMaterials[i] becomes OverrideMaterials[i]; OverrideMaterials needs at least as
        /// many entries as OriginalMaterials, or the lookup runs out of range.
        /// </summary>
        [Serializable]
        public class AtlasMaterialOverride
        {
            public Material[] OriginalMaterials;
            public Material[] OverrideMaterials;
        }

        [SerializeField]
        private SkeletonRenderer _skeletonRenderer;

        [SerializeField]
        private AtlasMaterialOverride[] _atlasOverrides;

        private Renderer _renderer;

        private void OnEnable()
        {
            _renderer = GetComponent<Renderer>();
        }

        private void OnWillRenderObject()
        {
            if (_skeletonRenderer == null || _skeletonRenderer.skeleton == null)
            {
                return;
            }

            // sharedMaterials hands back a new array, so the edits only take effect when it is
            // assigned back below.
            var materials = _renderer.sharedMaterials;

            foreach (AtlasMaterialOverride atlasOverride in _atlasOverrides)
            {
                for (int i = 0; i < atlasOverride.OriginalMaterials.Length; i++)
                {
                    for (int j = 0; j < materials.Length; j++)
                    {
                        // e.g. materials [A, B] with the pair A→A2 become [A2, B]; slots with no
                        // matching original keep their material.
                        if (materials[j] == atlasOverride.OriginalMaterials[i])
                        {
                            materials[j] = atlasOverride.OverrideMaterials[i];
                        }
                    }
                }
            }

            _renderer.sharedMaterials = materials;
        }

        private void Reset()
        {
            _skeletonRenderer = GetComponent<SkeletonRenderer>();

            if (_skeletonRenderer == null)
            {
                return;
            }

            SkeletonDataAsset skeletonData = _skeletonRenderer.skeletonDataAsset;

            // One override entry per atlas asset, in the data asset's order; Unity calls Reset
            // when the component is added or reset in the inspector.
            _atlasOverrides = new AtlasMaterialOverride[skeletonData.atlasAssets.Length];

            for (int i = 0; i < _atlasOverrides.Length; i++)
            {
                _atlasOverrides[i] = new AtlasMaterialOverride();
                // Clone gives arrays separate from the atlas asset, so editing the overrides
                // leaves the atlas's own material list unchanged.
                _atlasOverrides[i].OriginalMaterials = (Material[])skeletonData.atlasAssets[i].materials.Clone();
                // Starts as the originals, so a slot not yet overridden keeps its material.
                _atlasOverrides[i].OverrideMaterials = (Material[])skeletonData.atlasAssets[i].materials.Clone();
            }
        }
    }
}
