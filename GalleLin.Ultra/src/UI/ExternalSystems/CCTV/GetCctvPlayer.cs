/*
 * Picks the video player control for a camera based on its CCTV type. The control is resolved from
 * the dependency injection container, and its data context is set to that type's camera settings.
 * DigitalWatchDog and MGI cameras get a player. Dahua and any other type return null, so callers
 * must check for null.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Windows;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    public class GetCctvPlayer : IGetCctvPlayer
    {
        private readonly IServiceProvider serviceProvider;

        public GetCctvPlayer(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        CctvPlayerBase IGetCctvPlayer.GetCctvPlayer(CctvCamera camera, int MgiClipID)
        {
            CctvPlayerBase player = null;
            switch (camera.CCTVType)
            {
                case CCTVType.DigitalWatchDog:
                    player = serviceProvider.GetRequiredService<DigitalWatchdogPlayer>();
                    player.DataContext = camera.DigitalWatchdogCamera;

                    break;

                case CCTVType.MGI:
                    // The clip ID is applied only to MGI players; the DigitalWatchDog branch
                    // ignores it.
                    MgiPlayer mgiPlayer = serviceProvider.GetRequiredService<MgiPlayer>();
                    mgiPlayer.MgiClipID = MgiClipID;
                    player = mgiPlayer;
                    player.DataContext = camera.MGICamera;
                    break;
                case CCTVType.Dahua:
                default:
                    break;
            }

            return player;
        }
    }
}
