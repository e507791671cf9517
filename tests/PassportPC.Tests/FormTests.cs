using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The tests share Form1's static state and the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PassportPC.Tests
{
    public class FormTests
    {
        [Fact]
        public void ThemeBoxSwitchesBetweenLightAndDark()
        {
            using (var form = new Form1())
            {
                var box = Field<CheckBox>(form, "chkDark");
                box.Checked = false;
                AssertTheme(form, Color.FromArgb(240, 242, 245), Color.White, Color.Black);
                box.Checked = true;
                AssertTheme(form, Color.FromArgb(32, 32, 32), Color.FromArgb(45, 48, 56), Color.White);
            }
        }

        [Fact]
        public void FooterLinksCarryTheirUrls()
        {
            using (var form = new Form1())
            {
                var footer = Field<LinkLabel>(form, "footer");
                var links = footer.Links.Cast<LinkLabel.Link>()
                    .Select(link => footer.Text.Substring(link.Start, link.Length) + " " + link.LinkData);
                Assert.Equal(new[]
                {
                    "Сайт https://blog.example/",
                    "Дзен Блог https://blog.example/q7ky",
                    "Телеграмм https://blog.example/id8q"
                }, links);
            }
        }

        void AssertTheme(Form1 form, Color body, Color panel, Color text)
        {
            Assert.Equal(body.ToArgb(), form.BackColor.ToArgb());
            Assert.Equal(body.ToArgb(), Field<Panel>(form, "body").BackColor.ToArgb());
            foreach (string name in new[] { "panelOs", "panelCpu", "panelRamDisk", "panelGpu" })
                Assert.Equal(panel.ToArgb(), Field<Panel>(form, name).BackColor.ToArgb());
            foreach (string name in new[] { "lblCpu", "lblRam", "lblGpuRam" })
                Assert.Equal(text.ToArgb(), Field<Label>(form, name).ForeColor.ToArgb());
            Assert.Equal(Color.FromArgb(0, 102, 204).ToArgb(), Field<Label>(form, "lblWindows").ForeColor.ToArgb());
        }

        static T Field<T>(Form1 form, string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }
    }
}
