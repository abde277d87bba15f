/*
 * Shows a modal IntervalParameterDialog bound to the given IntervalParameterBo and owned by a
 * chosen form, calling setup methods on the dialog according to four flags, and turns its result
 * into a Boolean.
 */
namespace A {
	using System;
	using System.Windows.Forms;

	public class IntervalParameterPrompt {
		private readonly Form owner;
		private Int32 clientId;

		public IntervalParameterPrompt() {
			this.owner = AYZ.Z;
		}

		public IntervalParameterPrompt(Form owner) {
			this.owner = owner;
		}

		public Int32 ClientId {
			get {
				return this.clientId;
			}

			set {
				this.clientId = value;
			}
		}

		/// <summary>
		/// The four flags come from NEZ.T values tested against zero rather than from the caller.
		/// </summary>
		public Boolean EnquireParameters(IntervalParameterBo intervalParameterBo) {
			return this.EnquireParameters(intervalParameterBo, 0 != NEZ.T(7344), 0 != NEZ.T(7348), 0 != NEZ.T(7352), NEZ.T(7356) != 0);
		}

		public Boolean EnquireParameters(IntervalParameterBo intervalParameterBo, Boolean allParameters, Boolean printSetting = false, Boolean save = false, Boolean preview = false) {
			IntervalParameterDialog form = new IntervalParameterDialog { IntervalParameterBo = intervalParameterBo, Owner = this.owner };
			if (!allParameters) {
				form.YB();
			}

			if (printSetting) {
				form.GZ();
			}

			if (save) {
				form.EB();
			}

			if (preview) {
				form.QB();
			}

			// ShowDialog blocks until the dialog closes, and the result is compared with an NEZ.T
			// value to choose the Boolean returned.
			DialogResult dialogResult = form.ShowDialog();
			return NEZ.T(7360) == (Int32)dialogResult ? 0 != NEZ.T(7364) : 0 != NEZ.T(7368);
		}
	}
}
