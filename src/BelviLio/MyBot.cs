/*
 * Runs a Discord chat bot whose constructor builds the client, registers text commands and then
 * connects and waits. Commands reply in the channel they came from with a greeting, a coin flip,
 * magic eight ball answers, message pruning, random game mode draws, a small blackjack hand and a
 * civilization picker. CommandList registers the base commands once, behind a flag, and the civ
 * command adds a second set (join, add, gen, end) through Civ, behind its own flag. The blackjack
 * and hit handlers share one running total and hit count, and the civ handlers share one player
 * list, across every user and channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using Discord.Commands;

namespace BelviLio
{
    class MyBot
    {
        /// <summary>
        /// Client that owns the connection; it is configured in the constructor before any command
        /// is added.
        /// </summary>
        DiscordClient discord;
        /// <summary>
        /// Command service fetched from the client after UsingCommands; every CreateCommand call
        /// below goes through it.
        /// </summary>
        CommandService commands;
        /// <summary>
        /// Set on the first CommandList run so later calls return at once and no command name is
        /// registered twice.
        /// </summary>
        bool commandsCreated;
        /// <summary>
        /// Set on the first Civ run so repeated !civ calls do not register join, add, gen and end
        /// again.
        /// </summary>
        bool civCommandsCreated;
        /// <summary>
        /// Replies for magic8, picked by a uniform index from 0 to Length minus one, so entries can
        /// be added or removed with no other change.
        /// </summary>
        public string[] _8BallResponses { get; set; }


        /// <summary>
        /// Order matters here: the client must exist before UsingCommands, the service must be
        /// fetched before CommandList uses it, and all commands are registered before connecting.
        /// </summary>
        public MyBot()
        {
            _8BallResponses = new string[]{ "Most definitely yes"
                                                ,"For sure"
                                                , "The Holy Coin says yes"
                                                , "As I see it, yes"
                                                , "My sources say yes"
                                                , "Yes"
                                                , "Most likely"
                                                , "Perhaps"
                                                , "Maybe"
                                                , "Not sure"
                                                , "It is uncertain"
                                                , "Ask me again later"
                                                , "Don't count on it"
                                                , "Probably not"
                                                , "Very doubtful"
                                                , "Most likely no"
                                                , "Nope"
                                                , "No"
                                                , "My sources say no"
                                                , "Dont even think about it"
                                                , "Definitely no"
                                                , "NO - Cause you are black"
                                                , "How bout nooo!"
};

        // Info level passes info and more severe events to Log, which writes them to the console.
        discord = new DiscordClient(x =>
            {
                x.LogLevel = LogSeverity.Info;
                x.LogHandler = Log;
            });
            discord.UsingCommands(x =>
            {
                // A command fires on a leading '!' or, with AllowMentionPrefix, when the message
                // starts by mentioning the bot.
                x.PrefixChar = '!';
                x.AllowMentionPrefix = true ;
            });
            commands = discord.GetService<CommandService>();

            CommandList();


            // Runs the connect task and waits on the client, so all command setup has to come
            // before this call.
            discord.ExecuteAndWait(async () =>
            {
                await discord.Connect("YOUR_BOT_TOKEN", TokenType.Bot);
            });
        }

        private void CommandList()
        {
            // Several handlers call CommandList again as their way to finish; this guard makes
            // those calls return at once.
            if (commandsCreated) { return; }
            commandsCreated = true;
            //Command to say Hello
            commands.CreateCommand("hello")
                .Do(async (e) =>
                {
                    //Message to Send when Command is sent
                    await e.Channel.SendMessage("Hi!");

                });

            // Each !civ prints the welcome lines and calls Civ, which registers the game commands
            // only the first time; later calls reuse the same player list.
            commands.CreateCommand("civ")
                .Do(async (e) =>
                {
                    await e.Channel.SendMessage("Welcome to Taylor's Civ Generator");
                    await e.Channel.SendMessage("New Game");
                    await e.Channel.SendMessage("Type !join to enter game");
                    Console.WriteLine("\nNew Civ 5 Game Has Started\n");
                    Civ();

                });
            

            // Each helper registers its own commands; their order does not matter because each
            // command name is distinct.
            prune();
            _8Ball();
            HolyCoin();
            Smite();
            blackjack();
       
        }

        private void HolyCoin()
        {//Coin flip - Command = !coin
            // Next(0, 2) has an exclusive upper bound, so rt is 0 or 1 and Heads or Tails come up
            // with equal odds.
            commands.CreateCommand("coin")
                .Do(async (e) =>
                {
                    string[] flip = { "Heads", "Tails" };
                    Random r = new Random();

                    int rt = r.Next(0, 2);
                    string coin = flip[rt];
                    await e.Channel.SendMessage("The result is " + coin);
                });
        }

        private void Music()
        { 
        }
        //Command - !magic8
        private void _8Ball()
        {
        // Unparsed keeps the whole rest of the message as one argument, so questions of many words
        // work; a blank question gets no reply.
        commands.CreateCommand("magic8")
            .Description("Ask the 8ball a yes/no question. | `8ball is pork a fgt`")
            .Parameter("question", ParameterType.Unparsed)
            .Do(async (e) =>
            {
                if (string.IsNullOrWhiteSpace(e.GetArg("question"))) { return; }
                // Get a random response.
                Random random = new Random();
                // The upper bound is exclusive, so with 23 replies rt runs from 0 to 22.
                int rt = random.Next(0, _8BallResponses.Length);
                string response = _8BallResponses[rt];

                await e.Channel.SendMessage(response);

            }
            );
        }

        //Command to delete x amount of previous messages - !prune
        private void prune()
        {
            // Deletes the given number of recent messages in the channel, only for users whose
            // server permissions include Manage Messages.
            commands.CreateCommand("prune")
                .Parameter("many")
                .Do(async (e) =>
                {
                    String max = e.GetArg("many");
                    // Users without Manage Messages get no reply and nothing is parsed or deleted.
                    if (!e.User.ServerPermissions.ManageMessages) { return; }
                    // Convert.ToInt32 throws on text that is not a number; a count above 101 ends
                    // the handler through CommandList, which returns at once since commands
                    // already exist.
                    if (Convert.ToInt32(max) > 101)
                    {
                        CommandList();
                        return;
                    }

                    Message[] messageToDelete;
                    // Downloads that many of the latest messages, then deletes them in one batch;
                    // for example !prune 50 removes up to 50 messages.
                    messageToDelete = await e.Channel.DownloadMessages(Convert.ToInt32(max));

                    await e.Channel.DeleteMessages(messageToDelete);
                });
        }

        
        //Command - !smite
        private void Smite()
        {
            commands.CreateCommand("smite")
                .Parameter("mode")
                .Description("")
                .Do(async (e) =>
                {
                    // Mode is matched case-sensitively against full names and short forms; any
                    // other text ends the handler with no reply.
                    string mode = e.GetArg("mode");
                    Boolean rolesNeeded;
                    int decision;
                    //3 for joust, 4 for siege, 5 for all others.
                    //rolesNeeded – Is a Boolean variable – If true will lead to players being provided with roles and types.
                    //decision – Is a integer that will tell the computer how many roles or types
                    //to provide if rolesNeeded is set to true.

                    switch (mode)
                    {
                        case "siege":
                        case "s":
                            rolesNeeded = false;
                            decision = 4;
                            await e.Channel.SendMessage("Siege has been selected");
                            break;
                        // Only conquest sets rolesNeeded, and its decision of 5 equals the number
                        // of players and roles, so the draws below use up both lists exactly.
                        case "conquest":
                        case "cq":
                            rolesNeeded = true;
                            decision = 5;
                            await e.Channel.SendMessage("Conquest has been selected");
                            break;
                        case "clash":
                        case "c":
                            rolesNeeded = false;
                            decision = 5;
                            await e.Channel.SendMessage("Clash has been selected");
                            break;
                        case "arena":
                        case "a":
                            rolesNeeded = false;
                            decision = 5;
                            await e.Channel.SendMessage("Arena has been selected");
                            break;
                        case "joust":
                        case "j":
                            rolesNeeded = false;
                            decision = 3;
                            await e.Channel.SendMessage("Joust has been selected");
                            break;
                        default:
                            return;
                    }

                    // The lists are rebuilt on each call; draws remove from the Dupe copies made
                    // with GetRange, so the originals always keep all five entries.
                    List<string> roles = new List<string> { "Jungler", "ADC", "Mid", "Support", "Solo" };
                    List<string> types = new List<string> { "Assassin", "Warrior", "Guardian", "Mage", "Hunter" };
                    List<string> players = new List<string> { "Alex", "Taylor", "Jordan", "Casey", "Riley" }; // List of players in the game
                    Random random = new Random();
                    List<string> playersDupe = players.GetRange(0, players.Count);
                    List<string> rolesDupe = roles.GetRange(0, roles.Count);
                    List<string> typesDupe = types.GetRange(0, types.Count);
                    await e.Channel.SendMessage("Generating...");
                    //For loop runs each time there are players in the list above.
                    if (rolesNeeded == true)
                    {
                        // Draws a player and a role without replacement: the first pass picks from
                        // five of each, the next from four, so no player or role repeats.
                        for (int y = 0; y < decision; y++)
                        {
                            int player = random.Next(0, playersDupe.Count); // Called when the code is ran
                            string player1 = playersDupe[player];
                            playersDupe.RemoveAt(player);
                            Console.WriteLine("\n" + player1);

                            int role = random.Next(rolesDupe.Count);
                            string role_1 = rolesDupe[role];
                            rolesDupe.RemoveAt(role);
                            Console.WriteLine(role_1);

                            await e.Channel.SendMessage("Player: " + player1 + "\t\tRole: " + role_1);
                            }
                        }
                    else
                    {
                        // Without roles, decision types are drawn without replacement from five:
                        // joust shows 3, siege 4, and clash and arena all 5 in random order.
                        for (int y = 0; y < decision; y++)
                        {
                            int type = random.Next(0, typesDupe.Count);
                            string type_1 = typesDupe[type];
                            typesDupe.RemoveAt(type);
                            Console.WriteLine(type_1);

                            await e.Channel.SendMessage(type_1);
                        }
                        // CommandList returns at once here because the commands are already
                        // registered.
                        CommandList();
                    }
                });
                
        }

        private void blackjack()
        {
            // Locals captured by both the blackjack and hit lambdas, so they act as one shared
            // game state for every user and channel until the next !blackjack resets them.
            int cardCount = 0;
            int runningValue = 0;
            commands.CreateCommand("blackjack")
                 .Do(async (e) =>
                 {
                     // Resets the shared total and hit count for a new hand.
                     runningValue = 0;
                     cardCount = 0;
                     List<string> cardValues = new List<string>();
                     cardValues.Add("A");
                     cardValues.Add("2");
                     cardValues.Add("3");
                     cardValues.Add("4");
                     cardValues.Add("5");
                     cardValues.Add("6");
                     cardValues.Add("7");
                     cardValues.Add("8");
                     cardValues.Add("9");
                     cardValues.Add("10");
                     cardValues.Add("K");
                     cardValues.Add("Q");
                     cardValues.Add("J");
                     List<String> suits = new List<string>();
                     suits.Add("♣");
                     suits.Add("❤");
                     suits.Add("♠");
                     suits.Add("◆");

                     await e.Channel.SendMessage("A new game of blackjack has started");
                     Random random = new Random();
                     await e.Channel.SendMessage("Your hand!");
                     // Deals two cards; each pass builds fresh full copies, so the two draws are
                     // independent and can give the same card.
                     for (int i = 0; i < 2; i++)
                     {
                         List<String> cardValuesDupe = cardValues.GetRange(0, cardValues.Count);
                         List<String> suitsDupe = suits.GetRange(0, suits.Count);

                         int valueIndex = random.Next(0, cardValuesDupe.Count);
                         string valuePick = cardValuesDupe[valueIndex];
                         cardValuesDupe.RemoveAt(valueIndex);
                         int suit = random.Next(suitsDupe.Count);
                         string suitspick = suitsDupe[suit];
                         suitsDupe.RemoveAt(suit);
                         string card = valuePick + " " + suitspick;
                         await e.Channel.SendMessage(card);
                         // Aces count 1 and 10, J, Q and K count 10; for example a 7 and a K leave
                         // runningValue at 17.
                         switch (valuePick)
                         {
                             case "A":
                                 runningValue = runningValue + 1;
                                 break;
                             case "2":
                                 runningValue = runningValue + 2;
                                 break;
                             case "3":
                                 runningValue = runningValue + 3;
                                 break;
                             case "4":
                                 runningValue = runningValue + 4;
                                 break;
                             case "5":
                                 runningValue = runningValue + 5;
                                 break;
                             case "6":
                                 runningValue = runningValue + 6;
                                 break;
                             case "7":
                                 runningValue = runningValue + 7;
                                 break;
                             case "8":
                                 runningValue = runningValue + 8;
                                 break;
                             case "9":
                                 runningValue = runningValue + 9;
                                 break;
                             case "10":
                                 runningValue = runningValue + 10;
                                 break;
                             case "J":
                                 runningValue = runningValue + 10;
                                 break;
                             case "Q":
                                 runningValue = runningValue + 10;
                                 break;
                             case "K":
                                 runningValue = runningValue + 10;
                                 break;
                             default:
                                 CommandList();
                                 break;
                         }
                     }
                 });
            // Draws one more card into the total left by !blackjack; without a prior deal it
            // starts from whatever total remains.
            commands.CreateCommand("hit")
                .Do(async (e) =>
                {
                    List<string> cardValues = new List<string>();
                    cardValues.Add("A");
                    cardValues.Add("2");
                    cardValues.Add("3");
                    cardValues.Add("4");
                    cardValues.Add("5");
                    cardValues.Add("6");
                    cardValues.Add("7");
                    cardValues.Add("8");
                    cardValues.Add("9");
                    cardValues.Add("10");
                    cardValues.Add("K");
                    cardValues.Add("Q");
                    cardValues.Add("J");
                    List<String> suits = new List<string>();
                    suits.Add("♣");
                    suits.Add("❤");
                    suits.Add("♠");
                    suits.Add("◆");
                    Random random = new Random();
                    // The loop runs once; the body decides whether a card is dealt at all.
                    for (int i = 0; i < 1; i++)
                    {
                        // After five hits that stayed under 21 no more cards are dealt; cardCount
                        // only rises on the final else branch below, never on the opening deal.
                        if (cardCount >= 5)
                        {
                            await e.Channel.SendMessage("You are busted!");
                            CommandList();
                        }
                        else
                        {
                            List<String> cardValuesDupe = cardValues.GetRange(0, cardValues.Count);
                            List<String> suitsDupe = suits.GetRange(0, suits.Count);
                            int valueIndex = random.Next(0, cardValuesDupe.Count);
                            string valuePick = cardValuesDupe[valueIndex];
                            cardValuesDupe.RemoveAt(valueIndex);
                            int suit = random.Next(suitsDupe.Count);
                            string suitspick = suitsDupe[suit];
                            suitsDupe.RemoveAt(suit);
                            string card = valuePick + " " + suitspick;
                            // Same card values as the opening deal, added onto the shared total.
                            switch (valuePick)
                            {
                                case "A":
                                    runningValue = runningValue + 1;
                                    break;
                                case "2":
                                    runningValue = runningValue + 2;
                                    break;
                                case "3":
                                    runningValue = runningValue + 3;
                                    break;
                                case "4":
                                    runningValue = runningValue + 4;
                                    break;
                                case "5":
                                    runningValue = runningValue + 5;
                                    break;
                                case "6":
                                    runningValue = runningValue + 6;
                                    break;
                                case "7":
                                    runningValue = runningValue + 7;
                                    break;
                                case "8":
                                    runningValue = runningValue + 8;
                                    break;
                                case "9":
                                    runningValue = runningValue + 9;
                                    break;
                                case "10":
                                    runningValue = runningValue + 10;
                                    break;
                                case "J":
                                    runningValue = runningValue + 10;
                                    break;
                                case "Q":
                                    runningValue = runningValue + 10;
                                    break;
                                case "K":
                                    runningValue = runningValue + 10;
                                    break;
                                default:
                                    CommandList();
                                    break;
                            }
                            // Exactly 21 reports blackjack, over 21 busts, otherwise it asks for
                            // the next move and counts the hit; for example 17 plus a 5 gives 22
                            // and busts, and the total is not reset in either case.
                            if (runningValue == 21)
                            {
                                await e.Channel.SendMessage(card);
                                await e.Channel.SendMessage("BLACKJACK!");
                            }
                            else if (runningValue > 21)
                            {
                                await e.Channel.SendMessage(card);
                                await e.Channel.SendMessage("BUSTED!");
                                CommandList();
                            }
                            else
                            {
                                await e.Channel.SendMessage(card);
                                await e.Channel.SendMessage("Hit or stick");
                                cardCount++;
                            }
                        }
                    }
                });
        }

        //Command - !civ
        private void Civ()
        {
            // With this guard the lists and commands below are made once, and their lambdas keep
            // the same civs and players lists for the life of the bot.
            if (civCommandsCreated) { return; }
            civCommandsCreated = true;

        // 27 civilization names; gen takes two for each player.
        List<string> civs = new List<string>();
        civs.Add("Arabia");
        civs.Add("Austria");
        civs.Add("Aztec");
        civs.Add("Babylon");
        civs.Add("Carthage");
        civs.Add("China");
        civs.Add("Egypt");
        civs.Add("England");
        civs.Add("Ethiopia");
        civs.Add("Germany");
        civs.Add("Huns");
        civs.Add("Inca");
        civs.Add("Indonesia");
        civs.Add("Japan");
        civs.Add("Korea");
        civs.Add("Maya");
        civs.Add("Mongolia");
        civs.Add("Morocco");
        civs.Add("Netherlands");
        civs.Add("Persia");
        civs.Add("Portugal");
        civs.Add("Rome");
        civs.Add("Russia");
        civs.Add("Siam");
        civs.Add("Songhai");
        civs.Add("Spain");
        civs.Add("Zulu");
        // Shared by join, add and gen; gen empties it after each draw.
        List<string> players = new List<string>();

        commands.CreateCommand("join")
            .Do(async (e) =>
            {
                // Matches on user name, so join adds each name once, while add below has no such
                // check and can add the same name again.
                if (players.Contains(e.User.Name))
                {
                    await e.Channel.SendMessage("You have already been added to the game");
                }
                else
                {
                    await e.Channel.SendMessage(string.Format("{0} has joined the game", e.User.Name));
                    players.Add(e.User.Name);
                }
                Console.WriteLine(e.User.Name);
            });

            // One Random shared by every gen call.
            Random random = new Random();

            commands.CreateCommand("add")
                .Parameter("user")
                .Do(async (e) =>
                {
                    // The single-word argument is added exactly as typed.
                    string adduser = e.GetArg("user");
                    players.Add(adduser);
                    await e.Channel.SendMessage(adduser + " has been added to the civ game!");
                });

        commands.CreateCommand("gen")
            .Do(async (e) =>
            {

                // Works on copies so draws can remove entries; the civs list itself is never
                // emptied, only its copy.
                List<string> playersDupe = players.GetRange(0, players.Count);
                List<string> civsDupe = civs.GetRange(0, civs.Count);

                await e.Channel.SendMessage("Generating...");


                // The count is fixed before the loop because playersDupe shrinks by one each pass.
                int playerCount = playersDupe.Count;
                for (int y = 0; y < playerCount; y++)
                {

                    int playerIndex = random.Next(0, playersDupe.Count); // Called when the code is ran
                    string player = playersDupe[playerIndex];
                    playersDupe.RemoveAt(playerIndex);

                    // Two civs per player without replacement: 27 names cover at most 13 players,
                    // who use 26; past that the draw has nothing left to index.
                    int civIndex_1 = random.Next(civsDupe.Count);
                    string civ_1 = civsDupe[civIndex_1];
                    civsDupe.RemoveAt(civIndex_1);

                    int civIndex_2 = random.Next(civsDupe.Count);
                    string civ_2 = civsDupe[civIndex_2];
                    civsDupe.RemoveAt(civIndex_2);

                    CivGame CIV = new CivGame(player, civ_1, civ_2);
                    await e.Channel.SendMessage(CIV.Player + " : " + CIV.choice1 + ", " + CIV.choice2);
                }
                playersDupe.Clear();
                // Clearing players means each new gen needs a fresh round of join or add.
                players.Clear();
                civsDupe.Clear();

            });
        commands.CreateCommand("end")
            .Do(async (e) =>
            {
                await e.Channel.SendMessage("Stopping civ generator");
                // Only sends the stop message; CommandList returns at once and the civ commands
                // stay registered.
                CommandList();
            });
        }


        //Struct for civ generator
        public struct CivGame
        {
            /// <summary>
            /// Holds one gen result: the player and the two civs drawn for them.
            /// </summary>
            public String Player;
            public string choice1;
            public string choice2;

            public CivGame(String Player, string choice1, string choice2)
            {
                this.Player = Player;
                this.choice1 = choice1;
                this.choice2 = choice2;
            }
        }


        /// <summary>
        /// Writes only the message text of each log event to the console.
        /// </summary>
        private void Log(object sender, LogMessageEventArgs e)
        {
            Console.WriteLine(e.Message);
        }
    }
}
