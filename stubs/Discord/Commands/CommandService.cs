// Stand-in for Discord.Net 0.9's command service: finds the command a message names after the prefix
// or the bot's mention, splits its arguments and runs it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Discord.Commands
{
    public enum ParameterType
    {
        Required,
        Unparsed
    }

    public class CommandServiceConfig
    {
        public char PrefixChar { get; set; }
        public bool AllowMentionPrefix { get; set; }
    }

    public static class CommandExtensions
    {
        public static DiscordClient UsingCommands(this DiscordClient client, Action<CommandServiceConfig> configure)
        {
            CommandServiceConfig config = new CommandServiceConfig();
            configure(config);
            client.AddService(new CommandService(client, config));
            return client;
        }
    }

    public class CommandEventArgs
    {
        readonly Dictionary<string, string> args;

        public CommandEventArgs(Message message, Channel channel, Dictionary<string, string> args)
        {
            User = message.User;
            Channel = channel;
            this.args = args;
        }

        public User User { get; }
        public Channel Channel { get; }

        public string GetArg(string name)
        {
            return args[name];
        }
    }

    public class CommandBuilder
    {
        readonly CommandService service;

        public CommandBuilder(CommandService service, string name)
        {
            this.service = service;
            Name = name;
        }

        public string Name { get; }
        public List<KeyValuePair<string, ParameterType>> Parameters { get; } = new List<KeyValuePair<string, ParameterType>>();
        public Func<CommandEventArgs, Task> Action { get; private set; }

        // There is no help command to show the description.
        public CommandBuilder Description(string text)
        {
            return this;
        }

        public CommandBuilder Parameter(string name, ParameterType type = ParameterType.Required)
        {
            Parameters.Add(new KeyValuePair<string, ParameterType>(name, type));
            return this;
        }

        public void Do(Func<CommandEventArgs, Task> action)
        {
            Action = action;
            service.Add(this);
        }
    }

    public class CommandService
    {
        readonly DiscordClient client;
        readonly CommandServiceConfig config;
        readonly Dictionary<string, CommandBuilder> commands = new Dictionary<string, CommandBuilder>();

        public CommandService(DiscordClient client, CommandServiceConfig config)
        {
            this.client = client;
            this.config = config;
            client.MessageReceived += Handle;
        }

        public CommandBuilder CreateCommand(string name)
        {
            return new CommandBuilder(this, name);
        }

        // A name registered already is an error.
        public void Add(CommandBuilder command)
        {
            commands.Add(command.Name, command);
        }

        async Task Handle(Message message)
        {
            string mention = "@" + client.CurrentUser.Name + " ";
            string rest;
            if (message.Text.Length > 0 && message.Text[0] == config.PrefixChar)
            {
                rest = message.Text.Substring(1);
            }
            else if (config.AllowMentionPrefix && message.Text.StartsWith(mention))
            {
                rest = message.Text.Substring(mention.Length);
            }
            else
            {
                return;
            }

            CommandBuilder command;
            if (!commands.TryGetValue(NextWord(ref rest), out command))
            {
                return;
            }
            Dictionary<string, string> args = new Dictionary<string, string>();
            foreach (KeyValuePair<string, ParameterType> parameter in command.Parameters)
            {
                if (parameter.Value == ParameterType.Unparsed)
                {
                    args[parameter.Key] = rest;
                    rest = "";
                }
                else if (rest.Length > 0)
                {
                    args[parameter.Key] = NextWord(ref rest);
                }
            }
            if (rest.Length > 0 || args.Count < command.Parameters.Count)
            {
                client.Log(LogSeverity.Error, "Command " + command.Name + ": wrong number of arguments");
                return;
            }

            try
            {
                await command.Action(new CommandEventArgs(message, client.Channel, args));
            }
            catch (Exception ex)
            {
                client.Log(LogSeverity.Error, "Command " + command.Name + " failed: " + ex.Message);
            }
        }

        static string NextWord(ref string rest)
        {
            rest = rest.TrimStart();
            int end = rest.IndexOf(' ');
            string word = end < 0 ? rest : rest.Substring(0, end);
            rest = end < 0 ? "" : rest.Substring(end + 1).TrimStart();
            return word;
        }
    }
}
