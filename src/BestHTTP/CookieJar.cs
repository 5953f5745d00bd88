using System.Collections.Concurrent;

using BestHTTP.Extensions;
using BestHTTP.Logger;
#if !BESTHTTP_DISABLE_COOKIES
namespace BestHTTP
{
    #region Public Enums

    #endregion
}
#endif
