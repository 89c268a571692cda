using System;
using System.IO;
using TriLibCore.Mappers;
using TriLibCore.Utils;

namespace TriLibCore.Samples
{
    /// <summary>Represents a sample External Data Mapper.</summary>
    public class ExternalDataMapperSample : ExternalDataMapper
    {
        /// <summary>External Data Mapper</summary>
        /// <param name="assetLoaderContext">The current Asset Loader Context.</param>
        /// <param name="originalFilename">The original filename.</param>
        /// <param name="finalPath">The mapped file filename.</param>
        /// <returns>A readable Stream.</returns>
        public override Stream Map(AssetLoaderContext assetLoaderContext, string originalFilename, out string finalPath)
        {
            // Only the name FileUtils.GetFilename takes from the stored path is kept, joined to
            // BasePath with "/", so the file must sit beside the model.
            finalPath = assetLoaderContext.BasePath + "/" + FileUtils.GetFilename(originalFilename);
            if (File.Exists(finalPath))
            {
                Debugger.Log("Found external file at: " + finalPath);
                // The stream is returned open; the caller owns and disposes it.
                return File.OpenRead(finalPath);
            }

            // A missing file throws rather than returning null, so the load ends in an error.
            throw new Exception("File " + originalFilename + " not found.");
        }
    }
}
