/*
 * Gathers formatted messages into one text and logs each through an ILogger taken from
 * DCDSettings' service provider. It tracks the highest level added, so IsError reports whether any
 * Warning or worse was seen. Append adds a message followed by ".\n" only while the text is under
 * MaxLength and does not already contain that message. Insert always puts its message at the front
 * with no separator.
 */
using System;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GalleLin.Communicators.DcdCommunicator
{
    class AdditionalInfo
    {
        /// <summary>
        /// Checked before appending, so the text can exceed it by one message: at 490 characters, a
        /// 100-character message still goes in, for 592.
        /// </summary>
        public const int MaxLength = 500;
        protected StringBuilder additionalInfoBuilder = new StringBuilder();
        protected ILogger logger;
        /// <summary>
        /// Starts at the enum default, Trace, so IsError is false until a Warning or higher is
        /// added.
        /// </summary>
        protected LogLevel maxLevel;

        public bool IsError => (maxLevel >= LogLevel.Warning);

        public AdditionalInfo()
        {
            logger = DCDSettings.Default.ServiceProvider
                .GetRequiredService<ILogger<AdditionalInfo>>();
        }

        public void Append(LogLevel level, string Description, params object[] Info)
        {
            // Description is formatted with string.Format and also passed to the logger as a
            // template, so it must use indexed placeholders such as {0}; named ones would make
            // string.Format throw.
            string forDescription = string.Format(Description, Info);
            WriteLog(level, Description, Info);

            if (level > maxLevel)
                maxLevel = level;
            
            // Skips a message whose text already appears anywhere in the collected text, so
            // repeats are stored once.
            if (additionalInfoBuilder.Length < MaxLength &&
                !additionalInfoBuilder.ToString().Contains(forDescription))
            {
                additionalInfoBuilder.Append(forDescription);
                additionalInfoBuilder.Append(".\n");
            }
        }

        public void Insert(LogLevel level, string Description, params object[] Info)
        {
            string forDescription = string.Format(Description, Info);
            WriteLog(level, Description, Info);
            if (level > maxLevel)
                maxLevel = level;
            // Unlike Append, this ignores MaxLength and duplicates and adds no separator.
            additionalInfoBuilder.Insert(0, forDescription);
        }

        public override string ToString()
        {
            return additionalInfoBuilder.ToString();
        }

        /// <summary>
        /// Levels outside Trace to Critical, such as None, are not logged.
        /// </summary>
        private void WriteLog(LogLevel level, string Description, params object[] Info)
        {
            switch (level)
            {
                case LogLevel.Trace: logger.LogTrace(Description, Info); break;
                case LogLevel.Debug: logger.LogDebug(Description, Info); break;
                case LogLevel.Information: logger.LogInformation(Description, Info); break;
                case LogLevel.Warning: logger.LogWarning(Description, Info); break;
                case LogLevel.Error: logger.LogError(Description, Info); break;
                case LogLevel.Critical: logger.LogCritical(Description, Info); break;
            }
        }
    }
}
