using System;
using System.Collections.Concurrent;
using Convert = System.Convert;
using String = System.String;
using System.Runtime.CompilerServices;
using zenrilor.PreEncjeERP;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {

    }
}
