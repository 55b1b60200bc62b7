/*
 * Holds a camera's connection settings (address, port, login name, password) and an online flag,
 * and raises PropertyChanged when a setter stores a different value. Every property setter goes
 * through Set, which compares the old and new values. Only on a change does Set write the backing
 * field and call RaisePropertyChanged with the property name filled in by the compiler.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GalleLin.ExTasks.DahuaCommon.Models
{
    /// <summary>
    /// 摄像头信息对象
    /// </summary>
    public class Camera : INotifyPropertyChanged
    {
        private string iPAddress = string.Empty;
        /// <summary>
        /// Starts at 37777 until a caller assigns another port.
        /// </summary>
        private ushort port = 37777;
        private string loginName = string.Empty;
        private string password = string.Empty;
        /// <summary>
        /// New instances start as online.
        /// </summary>
        private bool isOnline = true;


        /// <summary>
        /// 摄像头IP地址
        /// </summary>
        public string IPAddress { get => iPAddress; set => Set(ref iPAddress, value); }

        /// <summary>
        /// 摄像头端口
        /// </summary>
        public ushort Port { get => port; set => Set(ref port, value); }

        /// <summary>
        /// 摄像头登录名
        /// </summary>
        public string LoginName { get => loginName; set => Set(ref loginName, value); }

        /// <summary>
        /// 摄像头登录密码
        /// </summary>
        public string Password { get => password; set => Set(ref password, value); }

        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsOnline { get => isOnline; set => Set(ref isOnline, value); }

        #region 属性变更通知
        public event PropertyChangedEventHandler? PropertyChanged;
        protected virtual void RaisePropertyChanged([CallerMemberName] string? propertyName = null)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Setting IPAddress to its current string returns false and raises no event, because
        /// object.Equals compares the values.
        /// </summary>
        protected bool Set<T>(ref T storage, T? value, [CallerMemberName] string? propertyName = null)
        {
            if (object.Equals(storage, value))
            {
                return false;
            }
            storage = value!;
            this.RaisePropertyChanged(propertyName);
            return true;
        }
        #endregion


    }
}
