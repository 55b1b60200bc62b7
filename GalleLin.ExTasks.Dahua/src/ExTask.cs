/*
 * Hosts a camera task module for one customer. StartAsync builds a service provider from the given
 * collection, resolves the IExTaskModule registered there and starts it with the customer ID,
 * database name and modules holder. It then announces the start through the holder. Later calls
 * forward commands and hardware events to that module. StopAsync stops the module, announces the
 * stop and releases the holder. StartAsync has to run first, because logger, mgi and TasksHolder
 * are only set there.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.Dahua.Services;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.Dahua
{
    public class ExTask : IExTask, IVersion
    {
        private IServiceProvider serviceProvider;

        private ILoggerAdapter<ExTask> logger;

        IExTaskModule mgi;

        IModulesHolder TasksHolder;

        private int CustomerID;

        private string DatabaseName;

        public ExTask()
        {
            DatabaseName = string.Empty;
        }


        public Task<ComponentVersion> GetVersion()
        {
            logger.LogInformation(Helpers.GetFullName(this));

            ComponentVersion ret = new ComponentVersion(ComponentCategories.ExTask);
            // Title and version are read from the assembly that declares the runtime type of this
            // object.
            var ass = System.Reflection.Assembly.GetAssembly(GetType());
            ret.ProductName = ((AssemblyTitleAttribute)ass.GetCustomAttribute(typeof(AssemblyTitleAttribute))).Title;
            ret.ProductVersion = ass.GetName().Version;

            return Task.FromResult<ComponentVersion>(ret);
        }


        public Task<string> ExecuteExTaskCommand(ExTaskCommand command)
        {
            return mgi.ExecuteExTaskCommand(command);
        }


        /// <summary>
        /// Command messages are accepted and ignored; the returned task is already complete.
        /// </summary>
        public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default(CancellationToken))
        {
            return Task.CompletedTask;
        }


        public Task SendEventMessageAsync(HardwareEventMessage[] events, CancellationToken cancellation = default(CancellationToken))
        {

            // Messages are passed on in array order. Cancellation is checked only before each
            // message. The task returned by ProcessEventMessage is not awaited, so the
            // asynchronous work of several messages can overlap.
            foreach (HardwareEventMessage message in events)
            {
                if (cancellation.IsCancellationRequested)
                {
                    break;
                }
                this.mgi?.ProcessEventMessage(message);
            }

            return Task.CompletedTask;
        }


        public Task StartAsync(int CustomerID, string DatabaseName, IServiceCollection serviceCollection, IModulesHolder TasksHolder, CancellationToken cancellation = default(CancellationToken))
        {
            this.TasksHolder= TasksHolder;
            this.CustomerID = CustomerID;
            this.DatabaseName = DatabaseName;

            // GetServiceProvider registers the module type in the collection before building it,
            // which is what lets GetRequiredService below resolve the module.
            serviceProvider = serviceCollection.GetServiceProvider();
            logger = serviceProvider.GetService<ILoggerAdapter<ExTask>>();

            mgi = serviceProvider.GetRequiredService<IExTaskModule>();
            // With the registered service, Start returns before any camera has been loaded, so the
            // start event below can come before camera activity.
            mgi.Start(CustomerID, DatabaseName, TasksHolder);


        // The start event uses object ID 0 and tenant 0, and carries the task type's description
        // both as the object name and as its single format argument.
        TasksHolder.SendEvent(new HardwareEventMessage
        {
            ObjectTypeID = ObjectType.ExternalTask,
            ObjectID = 0,
            Time = DateTime.Now,
            StateValueID = new SoftwareConfiguration(SoftwareConfiguration.ValueIDs.StartExTask),
            ObjectName = AttributeHelper.GetDescriptionAttribute(ExTaskType.DahuaCamera),
            Tenants = new List<int> { 0 },
            CompanyID = CustomerID,
            FormatArgs = new string[] { AttributeHelper.GetDescriptionAttribute(ExTaskType.DahuaCamera) }
        });


            return Task.CompletedTask;
        }


        public Task StopAsync(CancellationToken cancellation = default(CancellationToken))
        {
            logger.LogInformation(Helpers.GetFullName(this));

            // Stop is not awaited, so the stop event below can be sent while camera helpers are
            // still being stopped.
            this.mgi?.Stop();



        TasksHolder.SendEvent(new HardwareEventMessage
        {
            ObjectTypeID = ObjectType.ExternalTask,
            ObjectID = 0,
            Time = DateTime.Now,
            StateValueID = new SoftwareConfiguration(SoftwareConfiguration.ValueIDs.StopExTask),
            ObjectName = AttributeHelper.GetDescriptionAttribute(ExTaskType.DahuaCamera),
            Tenants = new List<int> { 0 },
            CompanyID = CustomerID,
            FormatArgs = new string[] { AttributeHelper.GetDescriptionAttribute(ExTaskType.DahuaCamera) }
        });

            // The holder is released only after the stop event has been sent through it.
            TasksHolder = null;

            return Task.CompletedTask;
        }

    }
}
