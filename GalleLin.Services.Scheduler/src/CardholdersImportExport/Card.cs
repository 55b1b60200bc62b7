/*
 * Holds the data for one access card: its numbers and facility code, active state and activation
 * window, format, badge, class, issue and PIN codes, and its access levels. It has no logic beyond
 * starting the access-level list empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Services.Scheduler.CardholdersImportExport
{
  internal class Card
  {
    public Card()
    {
      // Starting with an empty list lets callers add levels without a null check.
      AccessLevels = new List<CardAccessLevel>();
    }
    public byte CardNumber { get; set; }
    public long EncodedCardNumber { get; set; }
    public string PrintedCardNumber { get; set; }
    public short FaciltyCode { get; set; }
    public bool Active { get; set; }
    public DateTime? ActivationDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public string CardFormat { get; set; }
    public string BadgeType { get; set; }
    public string CardClass { get; set; }
    public int IssueCode { get; set; }
    public int PinCode { get; set; }
    public List<CardAccessLevel> AccessLevels { get; set; }
    public string AssaAbloyUserFlag { get; set; }
  }
}
