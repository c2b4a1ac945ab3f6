/*
 * Write sends an instance to a stream; the empty non-generic base lets writers of any type be
 * grouped.
 */
using System.IO;


namespace PriraVik.Data.Config
{
    public interface IInstanceWriter
    {
    }

    public interface IInstanceWriter<T> : IInstanceWriter
    {
        void Write(T instance, Stream stream);
    }
}
