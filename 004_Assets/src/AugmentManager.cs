using System;
using JaltaBex.Shared.Dto.Entity;

namespace JaltaBex.Client
{
    /// <summary>
    /// The augmented reality try in hand: its reward, its character and when the next free try
    /// comes; the tries themselves go to the server.
    /// </summary>
    public class AugmentManager
    {
        private readonly NetManager _netManager;

        public DateTime? AugumentFreeTryTime;
        public string ArCharacterId;
        public ObjectPack Reward;

        public AugmentManager(NetManager netManager)
        {
            _netManager = netManager;
        }

        public void GetAugmentReality(Action<NetManager.GetAugmentRealityNetResponse> successHandler, Action<NetManager.GetAugmentRealityNetResponse> errorHandler)
        {
            _netManager.GetAugmentReality(successHandler, errorHandler);
        }

        public void TryAugmentReality(Action<NetManager.TryAugmentRealityNetResponse> successHandler, Action<NetManager.TryAugmentRealityNetResponse> errorHandler)
        {
            _netManager.TryAugmentReality(successHandler, errorHandler);
        }
    }
}
