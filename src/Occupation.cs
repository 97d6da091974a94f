/*
 * A Panel subclass that holds references to a JobPanel and an EducationPanel.
 */
namespace MyLife
{
    public class Occupation : Panel
    {

        public JobPanel JobPanel;
        public EducationPanel EducationPanel;
    }
}
