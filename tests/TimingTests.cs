/*
 * Drives the TimingStep_calculate form. The form takes seven step times and outputs and computes a
 * midnight offset, either from a place in Location.csv or from a custom time zone and longitude.
 * It fits the steps around that midnight and hands the arrays back through handler when confirmed.
 * Private controls and click handlers are reached by reflection; a missing Location.csv is
 * reported in a message box while the form opens.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Config;
using Xunit;

public class TimingTests
{
    private static readonly BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Instance;

    private static T Get<T>(Form f, string name)
    {
        // Public is added so that public fields such as Schedule2_T1 resolve through the same
        // call.
        return (T)typeof(TimingStep_calculate).GetField(name, bf | BindingFlags.Public).GetValue(f);
    }

    private static void Click(Form f, string name)
    {
        typeof(TimingStep_calculate).GetMethod(name, bf).Invoke(f, new object[] { f, EventArgs.Empty });
    }

    private static TimingStep_calculate Open(DateTime[] times, decimal[] outs)
    {
        // Seven steps two hours apart, from 17:00 to 05:00 the next day, with outputs falling from
        // 100 to 40.
        for (int i = 0; i < 7; i++)
        {
            times[i] = DateTime.Today.AddHours(17 + 2 * i);
            outs[i] = 100 - 10 * i;
        }
        // The form's texts come from the resources built into LibraryExample.exe.
        ResourceManager rm = new ResourceManager("Config.Program", Assembly.LoadFrom(TestEnv.Bin("examples/LibraryExample", "LibraryExample.exe")));
        TimingStep_calculate f = new TimingStep_calculate(times, outs, "English", rm);
        // Showing the form runs its load code, and that code reads Location.csv.
        f.Show();
        return f;
    }

    [Fact]
    public void CalculatedScheduleIsHandedBack()
    {
        using (TestEnv env = new TestEnv())
        {
            File.Copy(Path.Combine(TestEnv.Data, "Location.csv"), Path.Combine(env.Dir, "Location.csv"));
            DateTime[] times = new DateTime[7];
            decimal[] outs = new decimal[7];
            TimingStep_calculate f = Open(times, outs);
            // Custom: zone 8 at longitude 127.5 puts midnight 30 min early
            Get<ComboBox>(f, "cb_location").SelectedIndex = 1;
            Get<TextBox>(f, "tb_timezone").Text = "8";
            Get<TextBox>(f, "tb_longitudes").Text = "127.5";
            Click(f, "bt_calculate_Click");
            // 127.5 - 8*15 = 7.5 degrees east of the zone meridian; at 4 minutes per degree that
            // is 30 minutes.
            Assert.Equal("-30", Get<TextBox>(f, "tb_midnight_offset").Text);
            // T2 19:00 .. T6 03:00 centre on 23:00; midnight 23:30 stretches T7 to 04:00, 5 min margins
            Assert.Equal("23:30", Get<DateTimePicker>(f, "Schedule2_mid").Value.ToString("HH:mm"));
            Assert.Equal("18:55", f.Schedule2_T1.Value.ToString("HH:mm"));
            Assert.Equal("04:05", f.Schedule2_T7.Value.ToString("HH:mm"));

            // a place from the file: its own offset
            Get<ComboBox>(f, "cb_location").SelectedIndex = 0;
            Click(f, "bt_calculate_Click");
            Assert.Equal("00:14", Get<DateTimePicker>(f, "Schedule2_mid").Value.ToString("HH:mm"));

            DateTime[] got = null;
            // Assert.Same below shows that handler receives the caller's own array, now filled
            // with the schedule.
            f.handler = (t, o) => got = t;
            // Confirming shows a message box, which is answered here.
            TestEnv.AnswerOk();
            Click(f, "bt_schedule_ok_Click");
            Assert.Same(times, got);
            Assert.Equal(f.Schedule2_T1.Value, times[0]);
            Assert.Equal(f.Schedule2_T7.Value, times[6]);
            // outs[3] keeps its value of 100 - 10*3 = 70.
            Assert.Equal(70m, outs[3]);
        }
    }

    [Fact]
    public void MissingLocationFileIsReported()
    {
        using (TestEnv env = new TestEnv())
        {
            // Armed before Open, because the box appears during Show.
            bool[] answered = TestEnv.AnswerOk();
            TimingStep_calculate f = Open(new DateTime[7], new decimal[7]);
            Assert.True(answered[0]);
            Assert.Empty(Get<ComboBox>(f, "cb_location").Items);
        }
    }
}
