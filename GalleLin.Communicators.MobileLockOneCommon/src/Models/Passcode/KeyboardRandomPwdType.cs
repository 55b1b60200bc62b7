/*
 * Kinds that GetRandomPasscode can request, numbered 1 to 14 with no 0. Values 2 and 3 equal
 * KeyboardPwdType's permanent and period, and 5 to 14 are cyclic patterns.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Passcode
{
    public enum KeyboardRandomPwdType
    {
        OneTime = 1,
        Permanent = 2,
        Period = 3,
        Delete = 4,
        WeekendCyclic = 5,
        DailyCyclic = 6,
        WorkdayCyclic = 7,
        MondayCyclic = 8,
        TuesdayCyclic = 9,
        WednesdayCyclic = 10,
        ThursdayCyclic = 11,
        FridayCyclic = 12,
        SaturdayCyclic = 13,
        SundayCyclic = 14
    }
}
