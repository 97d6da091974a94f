/*
 * Enums shared across the game. Function parses enum arguments from data by name with Enum.Parse,
 * so renaming a member breaks any data that names it.
 */
namespace MyLife
{
    public enum AnimType
    {
        Scale
    }

    /// <summary>
    /// AddLast waits in the Dialog queue; Immediately shows at once outside it.
    /// </summary>
    public enum Display
    {
        AddLast,
        Immediately
    }

    public enum AudioEnum
    {
        Special,
        下一年,
        显示界面,
        隐藏界面
    }

    public enum LifeStatus
    {
        Infant,
        Student,
        Unemployed,
        Employed,
        MilitaryService,
        Retirement,
        Prison,
        Death
    }

    public enum Gender
    {
        Male = 0,
        Female
    }

    public enum Sexuality
    {
        Heterosexual,
        Homosexual,
        Bisexual
    }

    /// <summary>
    /// The names are shown as dialog titles.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Ordered from the slightest illness up to a terminal one.
        /// </summary>
        轻微疾病,
        轻度疾病,
        中度疾病,
        重大疾病,
        绝症
    }

    public enum ExamType
    {
        TheAcademicTestForTheJuniorHighSchoolStudents,
        TheNationalCollegeEntranceExamination
    }

    public enum Doctors
    {
        MedicalDoctor,
        WitchDoctor
    }

    public enum AlternativeDoctor
    {
        Acupuncture,
        Chiropractor,
        HomeopathicDoctor,
        ColonHydrotherapy
    }

    public enum Bool
    {
        False,
        True
    }

    public enum PayCourtTo
    {
        /// <summary>
        /// In ShowDateDialog, Active words the buttons as the player's confession and Passive as an
        /// offer to accept or refuse; the first button accepts either way.
        /// </summary>
        Active,
        Passive
    }

    public enum Result
    {
        /// <summary>
        /// A hook-up dialog maps each of its two buttons to one of these, so both buttons may lead
        /// to the same outcome.
        /// </summary>
        Accept,
        Refuse
    }
}
