using System;
using System.IO;
using TriLibCore.Interfaces;
using TriLibCore.Mappers;

namespace TriLibCore.Samples
{
    /// <summary>Represents a sample Texture Mapper.</summary>
    public class SimpleTextureMapper : TextureMapper
    {
        /// <summary>
        /// Set only through Setup and stays null until Setup succeeds.
        /// </summary>
        private Func<ITexture, Stream> _streamReceivingCallback;

        /// <summary>Configures the Texture mapper.</summary>
        /// <param name="streamReceivingCallback">The Texture Stream receiving Callback.</param>
        /// <remarks>
        /// The Callback is needed in order to receive Texture Streams.
        /// First, the Texture Mapper instance is referenced by the Asset Loader. When the Asset Loader needs some Texture, it'll call the Texture Mapper Map() method, which will execute the Callback.
        /// Then we need to return a Stream with the Texture file data from this Callback.
        /// </remarks>
        public void Setup(Func<ITexture, Stream> streamReceivingCallback)
        {
            // Rejecting null here means that once Setup returns, Map always has a callback to
            // invoke.
            if (streamReceivingCallback == null)
            {
                throw new Exception("Callback parameter is missing.");
            }
            _streamReceivingCallback = streamReceivingCallback;
        }

        /// <summary>Texture Mapper Method.</summary>
        /// <param name="textureLoadingContext">The loading Texture Context.</param>
        public override void Map(TextureLoadingContext textureLoadingContext)
        {
            //Instead of reading the filesystem, we simply call the Texture Stream Callback previously specified by the Setup() method.
            var stream = _streamReceivingCallback(textureLoadingContext.Texture);
            // Setup must run first, or invoking the null field throws NullReferenceException. The
            // callback's stream is assigned without a check and left open.
            textureLoadingContext.Stream = stream;
        }
    }
}
