using System;
using System.Collections.Generic;

namespace AcObjectExtensions
{
    /// <summary>
    /// Liste der Blockreferenzen mit ihren Eigentümern
    /// </summary>
    internal class OwnersByBlockreference : List<OwnerByBlockreference> { }
}
