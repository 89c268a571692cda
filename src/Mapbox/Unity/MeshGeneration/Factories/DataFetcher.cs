/*
 * Base asset for tile fetchers: subclasses implement FetchData, and OnEnable binds the shared
 * MapboxAccess instance as their file source.
 */
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Platform;
using UnityEngine;

namespace Mapbox.Unity.MeshGeneration.Factories
{

	public abstract class DataFetcher : ScriptableObject
	{
        protected MapboxAccess _fileSource;

		public abstract void FetchData(DataFetcherParameters parameters);

        public void OnEnable()
        {
            _fileSource = MapboxAccess.Instance;
        }
	}
}
