/*
 * A mesh modifier that carries a set of replacement criteria. Initialize runs the base setup, then
 * replaces the set with an empty one, which drops any earlier criteria.
 */
using System;
using System.Collections.Generic;
using Mapbox.Unity.MeshGeneration.Modifiers;

namespace Mapbox.Unity.MeshGeneration
{
	[Serializable]
	public class MeshGenerationBase : MeshModifier, IReplaceable
    {
        #region Implementation for IReplaceable

        public HashSet<IReplacementCriteria> Criteria { get; set; }

        #endregion

        public override void Initialize()
        {
            base.Initialize();
            Criteria = new System.Collections.Generic.HashSet<IReplacementCriteria>();
        }
    }
}
