/*
 * Runs a text file of commands, one per line, through the same CommandLine and CommandFactory path
 * that Main uses, after setting the profile name once for the whole batch. Blank lines and lines
 * whose trimmed text starts with // are skipped. ParseCommandLine splits each line with a small
 * state machine that keeps quoted spans together, and execution stops at the first command that
 * returns a non-zero code.
 */
using BriviDor.Elrevia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BriviDor.Commands
{
    [CommandNames("batch")]
    public class BatchCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            var batchInfo = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);

            using (var batchCommandsFile = new StreamReader(batchInfo.File))
            {
                ElreviaHelper.SetProfileName(batchInfo.ProfileName);

                string batchCommandLine = null;

                while ((batchCommandLine = batchCommandsFile.ReadLine()) != null)
                {
                    if (!string.IsNullOrWhiteSpace(batchCommandLine) && !batchCommandLine.Trim().StartsWith("//"))
                    {
                        // Parse args from command line
                        var args = ParseCommandLine(batchCommandLine).ToArray();

                        Console.WriteLine("\nBatch: {0}", string.Join(" ", args));

                        var cmdLine = CommandLine.Parse(args);

                        // A non-zero result ends the batch at once and becomes the batch's own
                        // return value, so later lines never run.
                        int res = CommandFactory.Create(cmdLine.Name).Execute(cmdLine);
                        if (res != 0)
                        {
                            return res;
                        }
                    }
                }
            }

            return 0x00000000;
        }

        /// <summary>
        /// TEXT means between tokens and WORD means inside one; whitespace ends a word only outside
        /// quotes, and the quote characters stay in the token for TryRetrieveOption to trim later.
        /// </summary>
        private static IEnumerable<string> ParseCommandLine(string arg)
        {
            int TEXT = 0;
            int WORD = 1;

            int state = TEXT;
            int startIx = 0;
            int index = 0;

            char[] argc = arg.ToCharArray();
            bool insideQuotes = false;

            for (; index < argc.Length; ++index)
            {
                char c = argc[index];

                switch (c)
                {
                    case ' ':
                    case '\t':
                        {
                            if (state == TEXT)
                            {
                                // Between tokens startIx only tracks the latest whitespace; it is
                                // reset when the next word begins.
                                startIx = index;
                            }
                            else if (state == WORD && !insideQuotes)
                            {
                                yield return arg.Substring(startIx, index - startIx);
                                state = TEXT;
                                startIx = index;
                            }
                            break;
                        }
                    case '"':
                    // Double and single quotes toggle the same flag, so either one closes a span
                    // that the other opened.
                    case '\'':
                        {
                            insideQuotes = !insideQuotes;
                            if (state == TEXT)
                            {
                                state = WORD;
                                startIx = index;
                            }
                            break;
                        }
                    default:
                        {
                            // start of a word
                            {
                                if (state == TEXT)
                                {
                                    state = WORD;
                                    startIx = index;
                                }
                                break;
                            }
                        }
                }
            }

            // Example: for addmenu -c:"a b" the space at index 7 yields addmenu, the space inside
            // the quotes is passed over, and this final step yields -c:"a b" from index 8 to the
            // end.
            if (state == WORD && startIx < index)
            {
                yield return arg.Substring(startIx, index - startIx);
            }
        }

        private static BatchInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var batchInfo = new BatchInfo();

            batchInfo.ProfileName = commandOptions.RetrieveOption("profile", "p");
            batchInfo.File = commandOptions.RetrieveOption("file", "f");

            return batchInfo;
        }

        private class BatchInfo
        {
            public string ProfileName { get; set; }
            public string File { get; set; }
        }
    }
}
