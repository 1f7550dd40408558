/*
 * xUnit tests that drive the game through one shared host: they write fields by name, call the
 * game's own methods, read back display strings and flags, step frames and press pad buttons. Each
 * test first puts the host in a known screen (title, a playing day or the menu). It then changes
 * state inside h.Do and checks the result. The host is one instance for all tests, so each test
 * sets every field it reads instead of trusting earlier tests, and the menu test puts trial mode
 * and the purchase flag back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Homeless.Tests
{
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        readonly GameHost h = GameHost.Instance;

        [Fact]
        public void Person_SpecialChanceImageMoneySideAndLabel()
        {
            // With 400 people built at schance 14, both special and ordinary people are expected
            // to appear. Ordinary people carry 1 to 20 cents and images 0 to 29; special ones
            // carry 50 to 150 and images 0 to 4.
            List<person> people = Enumerable.Range(0, 400).Select(a => new person(14, 1, 20, 50, 150)).ToList();
            Assert.Contains(people, p => p.Special);
            Assert.Contains(people, p => !p.Special);
            foreach (person p in people)
            {
                if (p.Special) { Assert.InRange(p.Image, 0, 4); Assert.InRange(p.Money, 50, 150); }
                else { Assert.InRange(p.Image, 0, 29); Assert.InRange(p.Money, 1, 20); }
                // A person starts at one of two edges: at X -40 walking right at speed 1 to 3
                // unflipped, or at X 1320 walking left at speed -3 to -1 and flipped horizontally.
                if (p.X == -40) { Assert.InRange(p.Speed, 1, 3); Assert.Equal(SpriteEffects.None, p.Flip); }
                else { Assert.Equal(1320, p.X); Assert.InRange(p.Speed, -3, -1); Assert.Equal(SpriteEffects.FlipHorizontally, p.Flip); }
            }
            Assert.Contains(people, p => p.X == -40);
            Assert.Contains(people, p => p.X == 1320);
            // An schance of 1 makes every person special.
            Assert.All(Enumerable.Range(0, 50).Select(a => new person(1, 1, 20, 50, 150)), p => Assert.True(p.Special));

            // A chance of one special person in schance, and the cent amounts shown as dollars.
            foreach (var (cents, label) in new[] { (5, "$0.05"), (50, "$0.50"), (100, "$1.00"), (123, "$1.23") })
                Assert.Equal(label, new person(1, 0, 0, cents, cents).Money_Display);
        }

        [Fact]
        public void Texts_MoneyGoalSubTotalAndClock()
        {
            h.ToTitle();
            // The helper writes a float field, runs that field's update method and returns the
            // resulting display string.
            Func<string, string, float, string, string> text = (field, method, value, display) =>
                h.Do(() => { h.Set(field, value); h.Call(method); return h.Get<string>(display); });
            // Amounts are in cents, so 1230 shows as "$12.30" and 5 as "$0.05".
            Assert.Equal("Money $0.00", text("Money", "Update_Money_Display", 0, "Money_Display"));
            Assert.Equal("Money $12.30", text("Money", "Update_Money_Display", 1230, "Money_Display"));
            Assert.Equal("Money $12.34", text("Money", "Update_Money_Display", 1234, "Money_Display"));
            Assert.Equal("Goal $5.00", text("Goal", "Update_Goal_Display", 500, "Goal_Display"));
            Assert.Equal("Goal $13.50", text("Goal", "Update_Goal_Display", 1350, "Goal_Display"));
            Assert.Equal("+ $0.05", text("Sub_Total", "Update_Sub_Total_Display", 5, "Sub_Total_Display"));
            Assert.Equal("+ $1.00", text("Sub_Total", "Update_Sub_Total_Display", 100, "Sub_Total_Display"));

            // Every whole second from 1:40 down to 0:00 shows as itself.
            List<string> clock = h.Do(() => Enumerable.Range(0, 101).Select(s =>
            {
                // Time is kept at 60 units per shown second, so s * 60 is s seconds; for example s
                // = 65 gives "1:05" with the seconds padded to two digits.
                h.Set("Time", s * 60);
                h.Call("Update_Time_Display", 0);
                return h.Get<string>("Time_Display");
            }).ToList());
            Assert.Equal(Enumerable.Range(0, 101).Select(s => "Time " + s / 60 + ":" + (s % 60).ToString("00")), clock);
            Assert.Equal("Time 1:05", clock[65]);
        }

        [Fact]
        public void Banner_ShowsEveryTransitionAndBill()
        {
            h.ToTitle();
            HashSet<int> transitions = new HashSet<int>(), bills = new HashSet<int>();
            h.Do(() =>
            {
                banner banner = new banner();
                h.Set("Banner", banner);
                // Each step records either the transition number, while a transition shows, or the
                // bill number otherwise; over 63 * 610 steps the test expects transitions 0 to 3
                // and 62 distinct bills.
                for (int a = 0; a < 63 * 610; a++)
                {
                    h.Call("Banner_Move");
                    if (banner.Trans) transitions.Add(banner.Trans_Num);
                    else bills.Add(banner.Num);
                }
            });
            Assert.Equal(new[] { 0, 1, 2, 3 }, transitions.OrderBy(a => a));
            Assert.Equal(62, bills.Count);
        }

        [Fact]
        public void CheckEndRound_OnlyAtTimeOrEnergyZero()
        {
            h.ToTitle();
            // Win and Lose are cleared first so a result from a previous call cannot show through;
            // "on" means neither was set.
            Func<int, float, float, string> end = (time, energy, money) => h.Do(() =>
            {
                h.Set("Win", false);
                h.Set("Lose", false);
                h.Set("Goal", 500f);
                h.Set("Time", time);
                h.Set("Energy", energy);
                h.Set("Money", money);
                h.Call("Check_End_Round");
                return h.Get<bool>("Win") ? "win" : h.Get<bool>("Lose") ? "lose" : "on";
            });
            // With time left and energy above zero the round goes on, even with money over the
            // goal.
            Assert.Equal("on", end(100, 0.5f, 600));
            // At time 0, money equal to the 500 goal wins, while 499 loses.
            Assert.Equal("win", end(0, 0.5f, 500));
            Assert.Equal("lose", end(0, 0.5f, 499));
            // Energy reaching zero ends the round the same way, with the money-against-goal test
            // still deciding win or lose.
            Assert.Equal("win", end(100, 0, 600));
            Assert.Equal("lose", end(100, 0, 0));
        }

        [Fact]
        public void Ask_OnlyPeopleInRangeAndNotAskedGive_OnceEach()
        {
            h.PlayDay();
            // X 501 and 779 fall inside the asking range but 780 does not; the person at 640
            // already has No_Money set, so it gives nothing.
            person left = new person(1, 0, 0, 1, 1) { X = 501, Speed = 0 };
            person right = new person(1, 0, 0, 2, 2) { X = 779, Speed = 0 };
            person outside = new person(1, 0, 0, 4, 4) { X = 780, Speed = 0 };
            person asked = new person(1, 0, 0, 8, 8) { X = 640, Speed = 0, No_Money = true };
            h.Do(() => h.People.AddRange(new[] { left, right, outside, asked }));
            h.Press(Buttons.A);
            // The two givers get different delays (1 and 11), so their gifts arrive one after the
            // other.
            Assert.Equal(1, left.Give_Delay);
            Assert.Equal(11, right.Give_Delay);
            Assert.True(h.Until(() => !h.Get<bool>("Got_Money"), 120));
            // Only left and right give, so the money is 1 + 2 = 3 cents.
            Assert.Equal(3f, h.Get<float>("Money"));
            Assert.True(left.No_Money && right.No_Money && !outside.No_Money);

            // The second ask waits for the ask voice cue to stop. It then adds no money, since
            // everyone in range has already given, but energy still falls to 0.8.
            Assert.True(h.Until(() => !h.Get<Microsoft.Xna.Framework.Audio.Cue>("VO_Ask").IsPlaying, 600));
            h.Press(Buttons.A);
            h.Frames(30);
            Assert.Equal(3f, h.Get<float>("Money"));
            Assert.Equal(0.8f, h.Get<float>("Energy"), 4);
        }

        [Fact]
        public void People_LabelRowsCapAndLeavingAtTheEdges()
        {
            h.ToTitle();
            h.Do(() =>
            {
                // Label rows 1 and 3 are taken, so the next person is expected on row 2.
                List<person> people = new List<person> { new person(14, 1, 20, 50, 150) { Money_Y = 1 }, new person(14, 1, 20, 50, 150) { Money_Y = 3 } };
                h.Set("Person", people);
                // A wait above zero is counted down by one and nobody is added.
                h.Set("Person_Wait", 2);
                h.Call("Person_Flow");
                Assert.Equal(2, people.Count);
                Assert.Equal(1, h.Get<int>("Person_Wait"));
                h.Set("Person_Wait", 0);
                h.Call("Person_Flow");
                Assert.Equal(3, people.Count);
                Assert.Equal(2, people[2].Money_Y);
                // After a spawn the wait is reset to between 20 and 60.
                Assert.InRange(h.Get<int>("Person_Wait"), 20, 60);

                while (people.Count < 17) people.Add(new person(14, 1, 20, 50, 150));
                h.Set("Person_Wait", 0);
                h.Call("Person_Flow");
                // At 17 people no one is added and the wait stays at 0.
                Assert.Equal(17, people.Count);
                Assert.Equal(0, h.Get<int>("Person_Wait"));

                people.Clear();
                foreach (var (x, speed) in new[] { (1320f, 1f), (-40f, -1f), (1319f, 1f), (-39f, -1f), (600f, 3f) })
                    people.Add(new person(14, 1, 20, 50, 150) { X = x, Speed = speed });
                h.Call("Person_Move");
                // A person already at 1320 walking right, or at -40 walking left, is removed.
                // Those one step short move onto the edge and stay, and the person at 600 moves by
                // its speed to 603.
                Assert.Equal(new[] { 1320f, -40f, 603f }, people.Select(p => p.X));
            });
        }

        [Fact]
        public void Menu_TrialBranches()
        {
            h.Menu();
            h.Set("Menu_Selection", 3);
            // With trial mode off, selection 3 sets the purchase flag and returns the selection to
            // 0.
            h.Do(() => Guide.SimulateTrialMode = false);
            try
            {
                h.Frames(2);
                Assert.True(h.Get<bool>("I_Bought_The_Game"));
                Assert.Equal(0, h.Get<int>("Menu_Selection"));
                h.Set("Menu_Selection", 3);
                h.Frames(2);
                // Once the flag is set, selection 3 stays put. Pressing X then opens no guide and
                // shows no error.
                Assert.Equal(3, h.Get<int>("Menu_Selection"));
                h.Press(Buttons.X);
                Assert.False(h.Do(() => Guide.IsVisible));
                Assert.False(h.Get<error>("Error").Show);
            }
            finally
            {
                // Trial mode and the purchase flag are restored here so later tests see the
                // default state.
                h.Do(() => Guide.SimulateTrialMode = true);
                h.Set("I_Bought_The_Game", false);
            }
        }
    }
}
