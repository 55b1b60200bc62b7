using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using ServerCommon;
using System;
using System.IO.Compression;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Every setting property reads Configuration on each access, so values picked up by a
    /// configuration reload apply without restarting, and Configuration must be assigned before any
    /// property is read.
    /// </summary>
    class CommunicatorSettings
    {
        public string DatabaseName { get; internal set; }
        public IConfiguration Configuration { get; set; }
        public IServiceProvider ServiceProvider { get; set; }
        /// <summary>
        /// Throws if ServiceProvider is unset or has no logger registered for T.
        /// </summary>
        public ILogger<T> GetLogger<T>()
        {
            return ServiceProvider.GetRequiredService<ILogger<T>>();
        }
        public ILogger<ControllerManager> GetLogger()
        {
            return ServiceProvider.GetRequiredService<ILogger<ControllerManager>>();
        }
        /// <summary>
        /// Экземпляр настроек по умолчанию
        /// </summary>
        public static CommunicatorSettings Default => _default;
        /// <summary>
        /// A single shared instance that starts with no Configuration or ServiceProvider, so the
        /// host has to fill both before use.
        /// </summary>
        static CommunicatorSettings _default = new CommunicatorSettings();
        /// <summary>
        /// Имя логера-сервиса
        /// </summary>
        public string LibraryLoggerName => Configuration["LibraryLoggerName"];
        /// <summary>
        /// Уровень логера-сервиса (Trace, Debug, Info, Warning, Error, Fatal, LogOff)
        /// </summary>
        public LogLevel LibraryLoggerLevel { get { if (!Enum.TryParse(Configuration["LibraryLoggerLevel"], out LogLevel result)) result = LogLevel.LogOff; return result; } }
        /// <summary>
        /// Очищать логер-сервиса при запуске
        /// </summary>
        public bool LibraryLoggerClearOnStart { get { bool.TryParse(Configuration["LibraryLoggerClearOnStart"], out var result); return result;  } }
        /// <summary>
        /// Максимальное кол-во запрашиваемых записей для чтения интервалов событний счетчика Меркурия (кол-во часов  * 2 + 6 (запас на 3 дня))
        /// </summary>
        public short MercuryMaxTimePeriods { get { _ = short.TryParse(Configuration["MercuryMaxTimePeriods"], out var result); return result; } }
        /// <summary>
        /// Имя логеров отладки контроллеров (нужно указывать только полное имя) 
        /// </summary>
        public string DebugLoggerNameTemplate => Configuration["DebugLoggerNameTemplate"];
        /// <summary>
        /// Идентификаторы контроллеров, вывод которых должен попадать в журнал отладки
        /// </summary>
        public string DebugControllerNames => Configuration["DebugControllerNames"];
        /// <summary>
        /// Уровень детализации вывода (Huge- полный вывод всех байт, Full- полный вывод, Medium- без сложных структур (БД, ревизий), Simple- простой вывод, None - нет вывода)
        /// </summary>
        public LogDetailEnum DebugLoggerDetail { get { if (!Enum.TryParse(Configuration["DebugLoggerDetail"], out LogDetailEnum result)) result = LogDetailEnum.None; return result; } }
        /// <summary>
        /// Максимальный размер лога (0 - без ограничений)
        /// </summary>
        public long DebugLogMaxSize { get { _ = long.TryParse(Configuration["DebugLogMaxSize"], out var result); return result; } }
        /// <summary>
        /// Local time. It starts at construction and moves forward only through the reload callback
        /// set up in Init.
        /// </summary>
        public DateTime UpdateTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Call this once, after Configuration is assigned. Each call adds another reload
        /// subscription.
        /// </summary>
        public void Init()
        {
            // The token factory runs again after every reload, because a reload token fires only
            // once. This keeps the callback active for all later reloads.
            ChangeToken.OnChange(() => Configuration.GetReloadToken(), () =>
            {
                UpdateTime = DateTime.Now;
            });
        }
    }
}
