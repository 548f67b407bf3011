namespace SyvaRel {
	public class OpenFileActionObj {
		public string NAME;
		public string PATH;
		public string PARAMETERS;

		public OpenFileActionObj() {
			// Fields start empty, not null, so an unset PATH starts nothing.
			clearAll();
		}

		public void clearAll() {
			NAME = "";
			PATH = "";
			PARAMETERS = "";
		}
	}
}
