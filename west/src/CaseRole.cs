/*
 * Party roles in a case; only None is tagged DmIgnore, unlike Petitioner and Respondent.
 */
namespace west
{
    public enum CaseRole { Petitioner, Respondent, [DmIgnore] None }
}
