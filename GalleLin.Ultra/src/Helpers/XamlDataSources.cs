/*
 * Holds fixed lists for XAML bindings, built once in the static constructor when the class is
 * first used. Each list pairs a value with its display text. The setters are private, so the
 * collections are replaced only there.
 */
using System;
using System.Collections.ObjectModel;
using GalleLin.Common;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Helpers
{
    public static class XamlDataSources
    {
        public static ObservableCollection<UniversalItem<int>> DayOfWeek
        {
            get;
            private set;
        }

        public static ObservableCollection<UniversalItem<int>> HolidayListSource
        {
            get;
            private set;
        }

        public static ObservableCollection<UniversalItem<ThreatLevel>> ThreatLevelsList
        {
            get;
            private set;
        }

        public static ObservableCollection<UniversalItem<CardholderFistLetter>> FirstLetterSource
        {
            get;
            private set;
        }

        public static ObservableCollection<TimeZoneInfo> SystemTimeZones
        {
            get;
            private set;
        }

        static XamlDataSources()
        {
            DayOfWeek = new ObservableCollection<UniversalItem<int>>();
            // Values of 7 or more are skipped; each kept value is labelled with its member name.
            foreach (Common.DayOfWeek i in Enum.GetValues<Common.DayOfWeek>())
            {
                int dayOfWeek = (int)i;
                if (dayOfWeek < 7)
                {
                    DayOfWeek.Add(new UniversalItem<int>(dayOfWeek, ((Common.DayOfWeek)dayOfWeek).ToString()));
                }
            }

            HolidayListSource = new ObservableCollection<UniversalItem<int>>();
            // Adds three entries, values 1 to 3, labelled "Holiday List  1" to "Holiday List  3"
            // with two spaces before the number.
            for (int i = 1; i <= 3; i++)
            {
                HolidayListSource.Add(new UniversalItem<int>(i, "Holiday List  " + i));
            }

            ThreatLevelsList = new ObservableCollection<UniversalItem<ThreatLevel>>();
            // Distinct drops repeated values from members that share a number, so each level
            // appears once. Its label is the Description, else the Display name, else the member
            // name.
            foreach (ThreatLevel i in Enum.GetValues<ThreatLevel>().Distinct())
            {
                ThreatLevelsList.Add(new UniversalItem<ThreatLevel>(i, AttributeHelper.GetDescriptionAttribute(i)));
            }

            FirstLetterSource = new ObservableCollection<UniversalItem<CardholderFistLetter>>();
            foreach (CardholderFistLetter l in Enum.GetValues<CardholderFistLetter>())
            {
                // All is left out entirely. OTHER is skipped here and added after the loop, so it
                // always comes last.
                if (l == CardholderFistLetter.OTHER || l == CardholderFistLetter.All)
                {
                    continue;
                }
                FirstLetterSource.Add(new UniversalItem<CardholderFistLetter>(l, l.ToString()));
            }
            FirstLetterSource.Add(new UniversalItem<CardholderFistLetter>(CardholderFistLetter.OTHER, CardholderFistLetter.OTHER.ToString()));

            // A snapshot of the system's time zones, taken once on first use of the class.
            SystemTimeZones = new ObservableCollection<TimeZoneInfo>(TimeZoneInfo.GetSystemTimeZones());
        }
    }
}
