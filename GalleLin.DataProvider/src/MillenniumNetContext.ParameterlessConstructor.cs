/*
 * Gives the context a public constructor that takes no arguments and has an empty body. This lets
 * code create an instance without passing anything in. The class derives from DbContext and
 * implements IMillenniumNet.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Update.Internal;
using System.Runtime.CompilerServices;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using Microsoft.Extensions.Configuration;
using GalleLin.DataProvider.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
    
        #region Constructors
        public MillenniumNetContext()
        {            
        }
        #endregion
    }
}
