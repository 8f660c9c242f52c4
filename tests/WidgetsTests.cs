using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using INE;
using Xunit;

// Form1 and its widgets share Module1's static state: these tests run one after another.
[Collection("Form1")]
public class WidgetsTests
{
	static object Call(Form1 f, string name, params object[] args)
	{
		return typeof(Form1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(f, args);
	}

	static T Get<T>(Form1 f, string name)
	{
		return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
	}

	// Paints the widgets as PBshow_Paint does, so their places on screen are known.
	static Size Paint(Form1 f)
	{
		PictureBox pb = Get<PictureBox>(f, "PBshow");
		Bitmap bmp = new Bitmap(pb.Width, pb.Height);
		Call(f, "TRGUI_Paint", Graphics.FromImage(bmp), pb.Width, pb.Height);
		return pb.Size;
	}

	static void Mouse(Form1 f, string handler, MouseButtons b, int x, int y)
	{
		Call(f, handler, null, new MouseEventArgs(b, 1, x, y, 0));
	}

	[Fact]
	public void TypedValueIsCommittedOnReturn()
	{
		TRGUINumericalSelection nud = new TRGUINumericalSelection();
		int changes = 0;
		nud.ACTIONVALCHANGED = delegate (int o) { changes++; };
		nud.Setlengthmax(100);
		nud.SetX(100);
		nud.SetY(50);
		nud.Init(5.0, 0.0, 100.0, 0, 1.0);
		changes = 0;
		Bitmap bmp = new Bitmap(400, 200);
		nud.Draw(Graphics.FromImage(bmp));
		// The value label starts 40 px right of the left edge (X - lengthmax / 2).
		nud.DoMouseMove(95, 58);
		nud.DoMouseDown(false);
		nud.DoMouseUp();
		foreach (char c in "\b4x2")
		{
			nud.DoKeyPress(new KeyPressEventArgs(c));
		}
		Assert.Equal(0, changes);
		nud.DoKeyUp(new KeyEventArgs(Keys.Return));
		Assert.Equal(42.0, nud.GetValue());
		Assert.Equal(1, changes);
		// The keyboard is given back: later keys change nothing.
		nud.DoKeyPress(new KeyPressEventArgs('7'));
		nud.DoKeyUp(new KeyEventArgs(Keys.Return));
		Assert.Equal(42.0, nud.GetValue());
	}
}
