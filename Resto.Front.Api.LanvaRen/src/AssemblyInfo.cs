using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: InternalsVisibleTo("Resto.Front.Api.LanvaRen.Tests")]
