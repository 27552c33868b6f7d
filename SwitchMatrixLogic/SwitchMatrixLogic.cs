/*
 * Drives click behaviour for a switch-matrix schematic shown as HTML in a WPF WebBrowser. The path
 * given at construction decides which schematic's rules apply. SetBrowser must supply the browser
 * before GetSize, SetSize or SwitchLogic, because they call into its document or script. GetSize
 * and SetSize carry a size string from the page's getSizes script back into setSizes, and
 * ResetSize clears it. SwitchLogic sends a click to a handler that rewrites the CSS class names of
 * lines and switch graphics by element id, which is how the page shows highlighted paths and open
 * or closed switches.
 */
using Microsoft.CSharp.RuntimeBinder;
using mshtml;
using SequenceSpec;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Controls;

/// <summary>
/// Contains all custom objects
/// </summary>
namespace SwitchMatrixLogic
{
    /// <summary>
    /// Class to handle multiple web browser control
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SwitchMatrixLogic
    {
        /// <summary>
        /// Webbrowser to hold scheamtic 
        /// </summary>
        private WebBrowser webBrowser;

        /// <summary>
        /// path to schematic file
        /// </summary>
        private string svgFilePath;

        /// <summary>
        /// Variable to hold the size of webbrowser
        /// </summary>
        private string currentSize;

        /// <summary>
        /// Default constructor
        /// </summary>
        public SwitchMatrixLogic()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchMatrixLogic"/> class.
        /// </summary>
        /// <param name="svgfilepath">The SVG File Path</param>
        public SwitchMatrixLogic(string svgfilepath)
        {
            // Stored as given; SwitchLogic later reads the file name from character 13 onward.
            svgFilePath = svgfilepath;
        }

        /// <summary>
        /// Set the WebBrowser which we are present in UI
        /// </summary>
        /// <param name="wb">Webbrowser object</param>
        public void SetBrowser(WebBrowser wb)
        {
            webBrowser = wb;
        }

        /// <summary>
        /// To Get the Subtool values with UIvalues 
        /// </summary>
        /// <returns> Returns List of SubToolValues</returns>
        public List<SubToolValues> GetSubToolValues()
        {
            // With no browser set, the file at svgFilePath is read and written into a new MSHTML
            // document; read or parse failures are logged to the console, not thrown.
            if (webBrowser == null)
            {
                try
                {
                    string htmlContents = string.Empty;
                    using (StreamReader sr = new StreamReader(svgFilePath))
                    {
                        htmlContents = sr.ReadToEnd();
                    }

                    HTMLDocument doc = new HTMLDocument();
                    IHTMLDocument2 doc2 = doc as IHTMLDocument2;
                    doc2.write(htmlContents);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[error] While getting HTML Contents " + e.Message);
                }
            }
            else
            {
                var doc = webBrowser.Document;
            }

            // The same four fixed name/value pairs come back whichever branch ran, as a new list
            // on each call.
            return new List<SubToolValues>()
                {
                     new SubToolValues() { SubToolName = "D-Switch", SubToolUIValue = "SWD_CE0" },
                     new SubToolValues() { SubToolName = "P-Switch", SubToolUIValue = "SWP_CE0" },
                     new SubToolValues() { SubToolName = "N-Switch", SubToolUIValue = "SWN_AIN1" },
                     new SubToolValues() { SubToolName = "T-Switch", SubToolUIValue = "SWT_AIN1" },
                };
        }

        /// <summary>
        /// To reset the size of webbrowser to original 
        /// </summary>
        public void ResetSize()
        {
            // With the value null, SetSize does nothing until GetSize stores a new one.
            currentSize = null;
        }

        /// <summary>
        /// Used to get the size of Current Webbrowser
        /// </summary>
        public void GetSize()
        {
            // The as cast gives null when the script returns a non-string, which also leaves
            // SetSize doing nothing.
            currentSize = webBrowser.InvokeScript("getSizes") as string;
            Console.WriteLine(svgFilePath + "GetSize" + currentSize);
        }

        /// <summary>
        /// Used to Set the size of Webbrowser
        /// </summary>
        public void SetSize()
        {
            // Replays the string exactly as GetSize received it, so GetSize must run on a browser
            // first.
            if (currentSize != null)
            {
                webBrowser.InvokeScript("setSizes", currentSize);
                Console.WriteLine(svgFilePath + "setSize" + currentSize);
            }
        }

        /// <summary>
        /// Method to control Click logic for Switch Matrices
        /// </summary>
        /// <param name="sw">Message Data base for Updating the switch Matrices</param>
        public void SwitchLogic(object sw)
        {
            // Drops a fixed 13-character prefix, so only paths whose remainder is exactly one of
            // the names below trigger an update; a path shorter than 13 characters throws
            // ArgumentOutOfRangeException.
            string fileName = svgFilePath.Substring(13);
            switch (fileName)
            {
                case "Circuit-HBW.html":
                    this.UpdateHighBandWidth(sw);
                    break;
                case "Circuit-LBW.html":
                    this.UpdateLowBandWidth(sw);
                    break;
                // Any other schematic ignores the click.
                default:
                    break;
            }
        }

        /// <summary>
        /// To Update the high band width schematic 
        /// </summary>
        /// <param name="sw">Switches to Update in Schematic</param>
        private void UpdateHighBandWidth(object sw)
        {
            // Takes the third character of the clicked object's id as the switch number; for
            // example, an id whose third character is '3' gives tid 3.
            int tid = int.Parse(((string)((dynamic)sw).id)[2].ToString());
            var doc = webBrowser.Document as HTMLDocument;
            List<string> lineList = null;
            // Each list holds the lines from the clicked switch toward the shared h1 and h2
            // segments; for example, tid 2 lights va2, vc2, va3, vc3, a2 and c2, then h1 and h2.
            switch (tid)
            {
                case 1:
                    lineList = new List<string> { "va1", "vc1", "va2", "vc2", "va3", "vc3", "a1", "c1" };
                    break;
                case 2:
                    lineList = new List<string> { "va2", "vc2", "va3", "vc3", "a2", "c2" };
                    break;
                case 3:
                    lineList = new List<string> { "va3", "vc3", "a3", "c3" };
                    break;
                case 4:
                    lineList = new List<string> { "a4", "c4" };
                    break;
                case 5:
                    lineList = new List<string> { "va4", "vc4", "a5", "c5" };
                    break;
                case 6:
                    lineList = new List<string> { "va5", "vc5", "va4", "vc4", "a6", "c6" };
                    break;
                default:
                    break;
            }

            // h1 and h2 are added for every switch because each path ends on them.
            lineList.Add("h1");
            lineList.Add("h2");

            try
            {
                doc.getElementById("sw" + tid + "on");
                // The clicked switch's state must be read before the loop below, because the loop
                // hides every "on" graphic.
                bool isSwitchNotOn = doc.getElementById("sw" + tid + "on").className.Contains("hidden");
                // Resets all six switches to off and all their lines to plain, so at most one
                // switch is highlighted after a click.
                for (int i = 1; i <= 6; i++)
                {
                    // Switch 6 has no va6 or vc6 element, so only its a, c and switch graphics are
                    // reset.
                    if (i == 6)
                    {
                        doc.getElementById("a" + i).className = "lineClass";
                        doc.getElementById("c" + i).className = "lineClass";
                        doc.getElementById("sw" + i + "on").className = "thinline hidden";
                        doc.getElementById("sw" + i + "off").className = "thinline shown";
                    }
                    else
                    {
                        doc.getElementById("va" + i).className = "lineClass";
                        doc.getElementById("vc" + i).className = "lineClass";
                        doc.getElementById("a" + i).className = "lineClass";
                        doc.getElementById("c" + i).className = "lineClass";
                        doc.getElementById("sw" + i + "on").className = "thinline hidden";
                        doc.getElementById("sw" + i + "off").className = "thinline shown";
                    }
                }

                // A switch that was off is turned on and its whole path turns blue; a switch that
                // was on stays off.
                if (isSwitchNotOn)
                {
                    foreach (string x in lineList)
                    {
                        doc.getElementById(x).className = "blueline";
                    }

                    doc.getElementById("sw" + tid + "on").className = "blueline shown";
                    doc.getElementById("sw" + tid + "off").className = "blueline hidden";
                }
                else
                {
                    // The reset loop does not touch h1 and h2, so this branch clears them itself.
                    doc.getElementById("sw" + tid + "on").className = "thinline hidden";
                    doc.getElementById("sw" + tid + "off").className = "thinline shown";
                    doc.getElementById("h1").className = "lineClass";
                    doc.getElementById("h2").className = "lineClass";
                }
            }
            catch (Exception e)
            {
                // Any failure, such as an id with no matching element, is logged, and the class
                // changes made before it stay in place.
                Console.WriteLine("[error] in updating the Switch Matrix Click Logic " + e.Message);
            }
        }

        /// <summary>
        /// To Update the Low band width schematic 
        /// </summary>
        /// <param name="message">Switches to Update in Schematic</param>
        private void UpdateLowBandWidth(object message)
        {
            // Ignores the message and toggles only switch 4, choosing the new state by whether
            // sw4on currently has the hidden class.
            HTMLDocument doc = webBrowser.Document as HTMLDocument;
            if (doc.getElementById("sw4on").className.Contains("hidden"))
            {
                doc.getElementById("sw4on").className = "blueline shown";
                doc.getElementById("sw4off").className = "blueline hidden";
                doc.getElementById("a4").className = "blueline";
                doc.getElementById("c4").className = "blueline";
                doc.getElementById("h1").className = "blueline";
                doc.getElementById("h2").className = "blueline";
            }
            else
            {
                // Turning off uses lineClass on the switch graphics.
                doc.getElementById("sw4on").className = "lineClass hidden";
                doc.getElementById("sw4off").className = "lineClass shown";
                doc.getElementById("a4").className = "lineClass";
                doc.getElementById("c4").className = "lineClass";
                doc.getElementById("h1").className = "lineClass";
                doc.getElementById("h2").className = "lineClass";
            }
        }
    }
}
