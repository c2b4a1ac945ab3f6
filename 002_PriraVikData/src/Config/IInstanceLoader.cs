/*
 * Load fills a ref instance from a stream, so it may replace the caller's object; the empty base
 * groups loaders.
 */
using System.IO;


namespace PriraVik.Data.Config
{
    public interface IInstanceLoader
    {
    }

    public interface IInstanceLoader<T> : IInstanceLoader
    {
        void Load(ref T instance, Stream stream);
    }
}
