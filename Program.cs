using System;
using System.Windows.Forms;

// The start: args[0] names the screen's class, args[1..] fill userinfo[0..] in order.
static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		string[] userinfo=new string[11];
		Array.Copy(args,1,userinfo,0,Math.Min(args.Length-1,userinfo.Length));
		Form form=(Form)Activator.CreateInstance(Type.GetType(args[0]));
		form.Tag=userinfo;
		Application.Run(form);
	}
}
