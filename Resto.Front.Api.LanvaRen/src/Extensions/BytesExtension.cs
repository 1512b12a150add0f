using System.Text;

namespace Resto.Front.Api.LanvaRen.Extensions
{
    /// <summary>
    /// Class provides extended functions for bytes.
    /// </summary>
    internal static class BytesExtension
    {
        /// <summary>
        /// Extended method provides convertation from bytes to class
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="bytes"></param>
        /// <returns></returns>
        internal static TResult FromBytes<TResult>(this byte[] bytes) where TResult : class
        {
            // On .NET Framework, Encoding.Default is the machine's ANSI code page. Bytes written
            // as UTF-8 can therefore decode wrongly for non-ASCII text.
            var str = Encoding.Default.GetString(bytes);
            return str.TryDeserialize<TResult>();
        }
    }
}
