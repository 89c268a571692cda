/*
 * Resolves a texture by looking for it in the loading context's base path, and either hands the
 * texture loader an open read stream for that file or throws when no such file exists.
 */
using System;
using System.IO;
using TriLibCore.Mappers;
using TriLibCore.Utils;

namespace TriLibCore.Samples
{
    /// <summary>Represents a sample Texture Mapper.</summary>
    public class TextureMapperSample : TextureMapper
    {
        /// <summary>External Texture Mapper.</summary>
        /// <param name="textureLoadingContext">The current Texture Loader Context.</param>
        public override void Map(TextureLoadingContext textureLoadingContext)
        {
            // The name returned by FileUtils.GetFilename is joined to the base path with a forward
            // slash.
            string filename = textureLoadingContext.Context.BasePath + "/" + FileUtils.GetFilename(textureLoadingContext.Texture.Filename);
            if (File.Exists(filename))
            {
                textureLoadingContext.Stream = File.OpenRead(filename);
                Debugger.Log("Found texture at: " + filename);
                return;
            }

            // A missing file stops the mapping with an exception rather than leaving the Stream
            // unset.
            throw new Exception("Texture [" + textureLoadingContext.Texture.Filename + "] not found.");
        }
    }
}
