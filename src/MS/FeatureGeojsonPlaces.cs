/*
 * Serializable holder for a geocoding result: a type string, the query terms and a list of
 * features.
 */
using Mapbox.Geocoding;
using System;
using System.Collections.Generic;

namespace MS
{
    [System.Serializable]
    public class FeatureGeojsonPlaces
    {
        public string type;
        public string[] query;
        public List<Feature> features;
        string attribution;
    }
}
