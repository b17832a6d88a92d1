/*
 * Opens a 200 by 200 window and runs its message loop by hand.
 */
using System.Windows.Forms;
using System.Drawing;

namespace sample_suivant {
	public class MYFORM : Form {
		public MYFORM () {
			ClientSize= new Size (200, 200);
			this.Text= " TOTO EST CONTENT";
		}
		static void Main () {
			using (MYFORM form = new MYFORM ()) {
				form.Show() ;

				// Created turns false once the window is closed, which ends the loop.
				while (form.Created) {
					Application.DoEvents();}
			}
			}
	} 
}
