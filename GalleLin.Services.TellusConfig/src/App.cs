using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Management;
using System.Linq;
using System.Timers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Runtime.CompilerServices;
using GalleLin.Services.TellusConfig.Messages;
using RALNERIX.Tellus.Common;

namespace GalleLin.Services.TellusConfig
{
    internal static class NetworkManagement
    {
        /// <summary>
        /// Every IP-enabled adapter whose description matches, ignoring case, is configured. No
        /// match does nothing and raises no error.
        /// </summary>
        public static void SetIP(string NIC, NetworkConfiguration config)
        {            
            // Simply obtain all network adapters using management object         
            foreach (ManagementObject mObj in new ManagementClass("Win32_NetworkAdapterConfiguration").GetInstances()) {

                // Find the Ipv4 enabled NIC
                // Compare the NIC by its description with the requested one

                if ((bool)mObj["ipEnabled"] && String.Compare(mObj["Description"] as string, NIC, StringComparison.InvariantCultureIgnoreCase) == 0) {

                   // Update NIC Settings
                    try { 
                        if(config.IsDhcpEnabled) { 
                            mObj.InvokeMethod("EnableDHCP", null); 
                        } 
                        else {

                           // Set Ip and subnet mask
                           ManagementBaseObject setIP;
                            ManagementBaseObject newIP = mObj.GetMethodParameters("EnableStatic");
                            newIP["IPAddress"] = new string[] { config.IpAddress.Trim() };
                            newIP["SubnetMask"] = new string[] { config.SubnetMask.Trim() };
                            setIP = mObj.InvokeMethod("EnableStatic", newIP, null);

                            // Use setIP to get the return code, 0 means successful
                            if ((uint)setIP["returnValue"] == 0) {
                                
                                // The gateway is set only after the new address is visible, and
                                // only when EnableStatic returned 0. A non-zero code skips the
                                // gateway but still goes on to DNS.
                                WaitUntilAssigned((uint)mObj["Index"],config.IpAddress.Trim());

                                // Set Gateway
                                ManagementBaseObject setGateway;
                                ManagementBaseObject newGateway = mObj.GetMethodParameters("SetGateways");

                                newGateway["DefaultIPGateway"] = new string[] { config.DefaultGateway.Trim() };
                                setGateway = mObj.InvokeMethod("SetGateways", newGateway, null);
                            }
                        }

                        
                        if(config.DnsObtainAutomatically)
                        { 
                            // Passing no parameters resets the DNS search order, so the adapter
                            // takes name servers from DHCP.
                            mObj.InvokeMethod("SetDNSServerSearchOrder", null); 
                        } 
                        else
                        {

                            // Set DNS
                            ManagementBaseObject setDNS;

                            ManagementBaseObject newDNS = mObj.GetMethodParameters("SetDNSServerSearchOrder");
                            // Blank entries are dropped, so one server gives a one-element list.
                            // Null values throw before filtering, since Trim is called first.
                            newDNS["DNSServerSearchOrder"] = new[]{ config.PreferredDns.Trim(), config.AlternateDns.Trim() }.Where(x => !string.IsNullOrEmpty(x)).ToArray();
                            setDNS = mObj.InvokeMethod("SetDNSServerSearchOrder", newDNS, null);
                            

                        }


                    
                    } catch (Exception e) {
                        Console.WriteLine($"NetworkManagement.SetIP failed " + e.ToString());
                        // The error is rethrown after logging, so the caller sees the failure and
                        // any adapters not yet reached stay unchanged.
                        throw;
                    }

                }            
            }
        }
        
        /// <summary>
        /// Polls every 500 ms until the adapter with this WMI index lists the address. If the address
        /// does not appear within a minute, for example on a duplicate or a disconnected adapter,
        /// this throws a TimeoutException, so the caller sees the setting fail.
        /// </summary>
        private static void WaitUntilAssigned(uint index,string IP)
        {
            // Need to make sure the assigned IP is there
            var deadline = DateTime.UtcNow.AddMinutes(1);
            while(DateTime.UtcNow < deadline)
            {
                Thread.Sleep(500);
                foreach (ManagementObject mObj in new ManagementClass("Win32_NetworkAdapterConfiguration").GetInstances()) 
                {
                    // The fresh query returns new objects, so the adapter is found again by Index,
                    // not by reference.
                    if ((uint)mObj["Index"] == index)
                    {
                        var addresses = mObj["IPAddress"] as string[];
                        if(addresses != null && addresses.Contains(IP))
                            return;
                    }
                }
            }
            throw new TimeoutException($"The address {IP} did not appear on the adapter within a minute.");
        }        
    }

    public static class ServiceConfigurationExtention
    {
        public static void AddTellusConfigurator(this IServiceCollection serviceCollection)
        {
            // Registered as a hosted service, so the host starts and stops it with the
            // application.
            serviceCollection.AddSingleton<IHostedService, TellusConfigServer>();
        }
    }
}
