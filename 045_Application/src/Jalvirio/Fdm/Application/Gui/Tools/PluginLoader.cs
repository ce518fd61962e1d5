/*
 * Loads each assembly in the application's folder, or a given directory, whose file name matches
 * the plug-in pattern. It creates one instance of every concrete IPlugin class with a public
 * parameterless constructor and later passes the host to each plug-in's Initialize. LoadPlugins
 * must run before InitializePlugins; it clears the list first, so calling it again replaces the
 * instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Jalvirio.Fdm.Common.SharedUserInterfaces;

namespace Jalvirio.Fdm.Application.Gui.Tools
{
  /// <summary>
  /// Finds the <see cref="IPlugin"/> classes in the plug-in assemblies beside the application and initializes them.
  /// </summary>
  public class PluginLoader
  {
    private const string PluginAssemblyPattern = "Jalvirio.Fdm.*Plugin*.dll";
    private readonly string m_directory;
    private readonly List<IPlugin> m_plugins = new List<IPlugin>();

    public PluginLoader()
      : this(Path.GetDirectoryName(typeof(PluginLoader).Assembly.Location))
    {
    }

    public PluginLoader(string directory)
    {
      m_directory = directory;
    }

    public IList<IPlugin> Plugins
    {
      get { return m_plugins; }
    }

    public void LoadPlugins()
    {
      m_plugins.Clear();
      foreach (var file in Directory.GetFiles(m_directory, PluginAssemblyPattern))
      {
        Type[] types;
        try
        {
          // GetTypes throws ReflectionTypeLoadException when some types of the assembly can't be
          // loaded.
          types = Assembly.LoadFrom(file).GetTypes();
        }
        catch (ReflectionTypeLoadException exception)
        {
          // The types that did load are kept, so one failing type doesn't drop the whole assembly.
          types = Array.FindAll(exception.Types, type => type != null);
        }

        foreach (var type in types)
        {
          if (typeof(IPlugin).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract
              && type.GetConstructor(Type.EmptyTypes) != null)
          {
            m_plugins.Add((IPlugin)Activator.CreateInstance(type));
          }
        }
      }
    }

    public void InitializePlugins(IPluginHost host)
    {
      foreach (var plugin in m_plugins)
      {
        plugin.Initialize(host);
      }
    }
  }
}
