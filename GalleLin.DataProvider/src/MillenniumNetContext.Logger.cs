/*
 * Holds the logger that the stored-procedure wrappers in this partial class use for debug traces
 * and pass along when failures are rethrown.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using System.Collections.Concurrent;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        private readonly ILoggerAdapter<MillenniumNetContext> logger;
    }
}
