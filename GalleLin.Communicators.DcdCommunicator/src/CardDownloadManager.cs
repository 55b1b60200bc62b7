/*
 * Tracks pending card-download commands and decides whether a running command should be abandoned
 * because another command supersedes it. Add classifies each command with getWeight and records it
 * under a lock on the task table, raising a change flag. IsCanceled consumes that flag and scans
 * the recorded tasks for one that overrides the command it is asked about. Remove drops a command
 * without touching the flag.
 */
using System;
using System.Collections.Generic;

using GalleLin.Common;

namespace GalleLin.Communicators.DcdCommunicator
{
    class CardDownloadManager
    {
        protected enum Weight
        {
            Unknown,
            Incremental,
            Single,
            Full,
            CardUpdate,
            CardImport
        }
        /// <summary>
        /// Keyed by command instance, so Add throws on a command already present, since
        /// Dictionary.Add rejects duplicate keys.
        /// </summary>
        protected Dictionary<CommandMessageEx, Weight> tasks = new Dictionary<CommandMessageEx, Weight>();
        /// <summary>
        /// Set by Add and cleared by IsCanceled, so only the first check after new tasks arrive
        /// does a scan.
        /// </summary>
        protected bool isChanged;

        public void Add(CommandMessageEx cmnd)
        {
            Weight weight = getWeight(cmnd);
            if (weight < 0)
            {
                return;
            }
            lock (tasks)
            {
                tasks.Add(cmnd, weight);
                isChanged = true;
            }
        }


        public void Remove(CommandMessageEx cmnd)
        {
            lock (tasks)
            {
                tasks.Remove(cmnd);
            }
        }

        /// <summary>
        /// Any Full task cancels the command. A Single task cancels a Single command on the same
        /// object type and ID. A CardImport task cancels a CardImport command. CardUpdate commands
        /// are never canceled.
        /// </summary>
        public bool IsCanceled(CommandMessageEx cmnd)
        {
            Weight weight = getWeight(cmnd);
            if (weight == Weight.CardUpdate)
            {
                return false;
            }

            lock (tasks)
            {
                if (!isChanged)
                {
                    return false;
                }
                // Cleared before scanning, so a second call with no Add in between returns false
                // even if the first returned true.
                isChanged = false;

                foreach (KeyValuePair<CommandMessageEx, Weight> t in tasks)
                {
                    switch (t.Value)
                    {
                        case Weight.Full:
                            return true;
                        case Weight.Single:
                            if (weight == t.Value && t.Key.ObjectType == cmnd.ObjectType && t.Key.ObjectID == cmnd.ObjectID)
                            {
                                return true;
                            }
                            break;
                        case Weight.CardImport:
                            if (weight == t.Value)
                            {
                                return true;
                            }
                            break;
                    }
                }
                return false;
            }
        }

        protected Weight getWeight(CommandMessageEx cmnd)
        {
            Weight weight = Weight.Unknown;

            // A card-file command is a CardUpdate when it sets card data or names a positive
            // object ID, and this is decided before the command switch is consulted.
            if (cmnd.ObjectType == ObjectType.CardFile && (cmnd.CommandID == HardwareCommands.SetCardData || cmnd.ObjectID > 0))
            {
                weight = Weight.CardUpdate;
                return weight;
            }

            switch (cmnd.CommandID)
            {
                case HardwareCommands.SetCardData: // SetCardData
                case HardwareCommands.ClearCardData:
                case HardwareCommands.DeleteCard:
                    weight = Weight.Incremental;
                    // For example, ClearCardData on a card file with ObjectID 0 becomes
                    // CardImport.
                    if (cmnd.ObjectType == ObjectType.CardFile && cmnd.ObjectID == 0)
                    {
                        weight = Weight.CardImport;
                    }
                    break;
                case HardwareCommands.SetObject: // SetObject
                case HardwareCommands.BeginPeerFileUpdate:
                    weight = Weight.Full;
                    // A positive ID narrows SetObject or BeginPeerFileUpdate to one object, while
                    // other object types keep Full.
                    if (cmnd.ObjectID > 0)
                    {
                        switch (cmnd.ObjectType)
                        {
                            case ObjectType.PersonalMessage:
                            case ObjectType.CardholderEvents:
                                weight = Weight.Single;
                                break;
                            case ObjectType.CardFile:
                                weight = Weight.Incremental;
                                break;
                        }
                    }
                    break;
            }
            return weight;
        }

    }
}
