/*
 * Each test feeds a scripted console session to a freshly built MyBot and checks what was printed.
 * Run swaps standard input and output for strings around the constructor, so everything the
 * session does has to finish before the constructor returns. The stub client turns each input line
 * into a message, from a member when the line reads "Name: text" and from the owner "User"
 * otherwise. Lines the bot posts come back as "Bot: text", deletions as "[deleted] name: text",
 * and log text appears too, as "Connected" shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelviLio;
using Xunit;

namespace OfficialBelviLio.Tests
{
    // Each test runs the bot as Program.Main does, with a console session as its input.
    public class MyBotTests
    {
        static List<string> Run(out MyBot bot, params string[] lines)
        {
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter captured = new StringWriter();
            // The trailing newline ends the last line too, so the stub's ReadLine loop sees every
            // command before input runs out.
            Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
            Console.SetOut(captured);
            try
            {
                bot = new MyBot();
            }
            finally
            {
                // Restoring the console in finally keeps a constructor that throws from leaving
                // later tests with redirected streams.
                Console.SetIn(input);
                Console.SetOut(output);
            }
            // Console.WriteLine may end lines with "\r\n", so the '\r' is trimmed, and blank lines
            // are dropped so index-based assertions only count real lines.
            return captured.ToString().Split('\n').Select(line => line.TrimEnd('\r')).Where(line => line.Length > 0).ToList();
        }

        static List<string> Run(params string[] lines)
        {
            MyBot bot;
            return Run(out bot, lines);
        }

        static List<string> BotLines(List<string> output)
        {
            // Removes the "Bot: " prefix (5 characters) that the stub channel puts before each
            // message the bot sends.
            return output.Where(line => line.StartsWith("Bot: ")).Select(line => line.Substring(5)).ToList();
        }

        [Fact]
        public void HelloAnswersPrefixAndMention()
        {
            // The second line uses the mention form, "@" plus the bot user's name and a space.
            List<string> output = Run("!hello", "@Bot hello");

            Assert.Contains("Connected", output);
            Assert.Equal(new[] { "Hi!", "Hi!" }, BotLines(output));
        }

        [Fact]
        public void CoinGivesHeadsOrTails()
        {
            string answer = Assert.Single(BotLines(Run("!coin")));

            Assert.Contains(answer, new[] { "The result is Heads", "The result is Tails" });
        }

        [Fact]
        public void Magic8AnswersOnlyAQuestion()
        {
            MyBot bot;
            List<string> output = Run(out bot, "!magic8 will it rain", "!magic8");

            // The bare "!magic8" must get no reply, because Assert.Single fails unless exactly one
            // bot line was printed.
            Assert.Contains(Assert.Single(BotLines(output)), bot._8BallResponses);
        }

        [Fact]
        public void PruneDeletesTheNewestMessagesForTheOwnerOnlyAndUpTo101()
        {
            List<string> output = Run("!hello", "!hello", "!prune 3", "!prune x", "Alex: !prune 2", "!prune 102", "!hello");

            // Trace: the channel holds !hello, Hi!, !hello, Hi!, !prune 3, so pruning 3 deletes
            // newest first, including the prune command itself.
            Assert.Equal(new[] { "[deleted] User: !prune 3", "[deleted] Bot: Hi!", "[deleted] User: !hello" },
                output.Where(line => line.StartsWith("[deleted]")));
            // Only two lines follow the last deletion, the last being the final hello's reply, so
            // the three rejected prunes print one line between them and delete nothing.
            List<string> afterPrune = output.SkipWhile(line => line != "[deleted] User: !hello").Skip(1).ToList();
            Assert.Equal(2, afterPrune.Count);
            Assert.Equal("Bot: Hi!", afterPrune[1]);
        }

        [Fact]
        public void SmiteGivesRolesForConquestAndTypesForJoust()
        {
            string[] players = { "Alex", "Taylor", "Jordan", "Casey", "Riley" };
            string[] roles = { "Jungler", "ADC", "Mid", "Support", "Solo" };
            string[] types = { "Assassin", "Warrior", "Guardian", "Mage", "Hunter" };

            List<string> answers = BotLines(Run("!smite cq", "!smite j", "!smite x"));

            // 2 header lines, 5 conquest picks, 2 header lines and 3 joust types make 12; "!smite
            // x" adds no line.
            Assert.Equal(12, answers.Count);
            Assert.Equal(new[] { "Conquest has been selected", "Generating..." }, answers.Take(2));
            string[][] picks = answers.Skip(2).Take(5)
                .Select(line => line.Replace("Player: ", "").Split(new[] { "\t\tRole: " }, StringSplitOptions.None)).ToArray();
            // Sorting both sides checks that each of the five players and roles appears exactly
            // once, in any order.
            Assert.Equal(players.OrderBy(x => x), picks.Select(pick => pick[0]).OrderBy(x => x));
            Assert.Equal(roles.OrderBy(x => x), picks.Select(pick => pick[1]).OrderBy(x => x));
            Assert.Equal(new[] { "Joust has been selected", "Generating..." }, answers.Skip(7).Take(2));
            Assert.All(answers.Skip(9), type => Assert.Contains(type, types));
            Assert.Equal(3, answers.Skip(9).Distinct().Count());
        }

        [Fact]
        public void HitCallsTheVerdictOfTheRunningTotal()
        {
            List<string> answers = BotLines(Run("!blackjack", "!hit", "!hit", "!hit", "!hit", "!hit", "!hit", "!hit"));

            Assert.Equal(new[] { "A new game of blackjack has started", "Your hand!" }, answers.Take(2));
            int total = CardValue(answers[2]) + CardValue(answers[3]);
            int hitOrStick = 0;
            int next = 4;
            // After the fifth "Hit or stick" each hit only gets "You are busted!"; BUSTED or
            // BLACKJACK does not reset the total. Example: 2 and 3 dealt (5), then five hits of 2
            // give 7, 9, 11, 13, 15, all "Hit or stick", and the last two hits get "You are
            // busted!".
            for (int hit = 0; hit < 7; hit++)
            {
                if (hitOrStick == 5)
                {
                    Assert.Equal("You are busted!", answers[next++]);
                    continue;
                }
                total += CardValue(answers[next++]);
                string verdict = total == 21 ? "BLACKJACK!" : total > 21 ? "BUSTED!" : "Hit or stick";
                Assert.Equal(verdict, answers[next++]);
                if (verdict == "Hit or stick")
                {
                    hitOrStick++;
                }
            }
            // Fails if the bot printed any line beyond the ones traced.
            Assert.Equal(answers.Count, next);
        }

        static int CardValue(string card)
        {
            string value = card.Split(' ')[0];
            Assert.Contains(card.Split(' ')[1], new[] { "♣", "❤", "♠", "◆" });
            // Cards read as "value suit": "A" counts 1, J, Q and K count 10, so "K ♠" gives 10 and
            // "7 ❤" gives 7.
            return value == "A" ? 1 : "JQK".Contains(value) ? 10 : int.Parse(value);
        }

        [Fact]
        public void CivJoinsPlayersAndGivesEachTwoCivs()
        {
            // The first "!join" comes before "!civ" and gets no reply, as the expected answers
            // start with the welcome.
            List<string> output = Run("!join", "!civ", "!join", "Alex: !join", "!join", "!add Bob", "!gen", "!gen", "!end", "!civ", "!join");
            List<string> answers = BotLines(output);

            Assert.Equal(new[] { "Welcome to Taylor's Civ Generator", "New Game", "Type !join to enter game",
                "User has joined the game", "Alex has joined the game", "You have already been added to the game",
                "Bob has been added to the civ game!", "Generating..." }, answers.Take(8));
            string[][] picks = answers.Skip(8).Take(3).Select(line => line.Split(new[] { " : " }, StringSplitOptions.None)).ToArray();
            Assert.Equal(new[] { "Alex", "Bob", "User" }, picks.Select(pick => pick[0]).OrderBy(x => x));
            string[] civs = picks.SelectMany(pick => pick[1].Split(new[] { ", " }, StringSplitOptions.None)).ToArray();
            // Three players with two civs each give six, so all six being distinct means no civ
            // went to two players.
            Assert.Equal(6, civs.Distinct().Count());
            // The second "!gen" answers only "Generating...", and after "!end" a new "!civ" starts
            // with an empty player list, so User can join again.
            Assert.Equal(new[] { "Generating...", "Stopping civ generator", "Welcome to Taylor's Civ Generator", "New Game",
                "Type !join to enter game", "User has joined the game" }, answers.Skip(11));
            // The stub command service logs "Command name failed: ..." when an action throws, so
            // this checks that no command threw.
            Assert.DoesNotContain(output, line => line.Contains(" failed: "));
        }
    }
}
