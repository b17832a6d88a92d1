/*
 * Checks that MYFORM shows a 200 by 200 client area with its title, and that closing it clears
 * Created. The assembly attribute runs tests one at a time, because FenetreD3DTests expects
 * exactly one FenetreD3D in Application.OpenForms.
 */
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace sample_suivant {
    public class MyFormTests {
        [Fact]
        public void FenetreDeDeuxCentsTitreeEtFermee() {
            using (MYFORM form = new MYFORM()) {
                form.Show();
                Assert.Equal(200, form.ClientSize.Width);
                Assert.Equal(200, form.ClientSize.Height);
                Assert.Equal(" TOTO EST CONTENT", form.Text);
                Assert.True(form.Created);
                // Main pumps messages while Created holds; closing the window must clear it.
                form.Close();
                Application.DoEvents();
                Assert.False(form.Created);
            }
        }
    }
}
