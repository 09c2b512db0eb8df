using System.Windows.Forms;
using MelviNor.Client.QUATELIOControl.View;
using Xunit;

namespace QUATELIOControl.Tests
{
    /// <summary>
    /// Needs a display: under Mono, run with xvfb-run.
    /// </summary>
    public class VideoPanelFormTests
    {
        [Fact]
        public void VideoPanelForm_IsCreatedShownAndDisposedWithItsForm()
        {
            // Mono: WinForms opens its X connection first. GDI+ starts by opening and closing one of its
            // own; left without a client, Xvfb resets and can refuse the connection WinForms opens next.
            _ = Screen.PrimaryScreen;
            var panel = new VideoPanelForm { Dock = DockStyle.Fill };
            using (var form = new Form())
            {
                form.Controls.Add(panel);

                form.Show();
                panel.Refresh();
                Application.DoEvents();

                Assert.True(panel.IsHandleCreated);
                Assert.True(panel.Visible);
            }
            Assert.True(panel.IsDisposed);
        }
    }
}
