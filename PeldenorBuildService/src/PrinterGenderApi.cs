/*
 * Reads a protobuf-serialized genders file from a given folder on first use, then answers
 * printer-parameter lookups by printer type. Two lazy values share one load: the parameter cache
 * built by loadGenderCache, and the installed-printer list derived from it. The file is not
 * touched until Version, FromPrinterType or PrinterTypeList is first read. Types the file lists as
 * not installed map to null in the cache, so lookups reject them and the installed list skips
 * them.
 */
using Telnedex;
using Telnedex.Model;
using NLog;
using ProtoBuf;
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;

namespace PeldenorBuildService
{
    public class PrinterGenderApi
    {
        public const string GENDERS_BIN = "peldenor.bin";
        public const string PELDENOR_DLL = "peldenor.dll";

        /// <summary>
        /// Item1 maps each printer type to its parameters, or to null when the type is listed as
        /// not installed; Item2 holds the file's version string.
        /// </summary>
        private readonly Lazy<Tuple<Dictionary<PrinterType, Peldenor.Parameters.Parameters.ParametersMetadata>, string>> _parametersCache = null;
        private readonly Lazy<IDictionary<PrinterType, string>> _printerTypeList = null;

        public PrinterGenderApi(string path)
        {
            // ExecutionAndPublication runs the load at most once under concurrent first access; if
            // the load throws, Lazy caches that exception and rethrows it on every later read.
            _parametersCache = new Lazy<Tuple<Dictionary<PrinterType, Peldenor.Parameters.Parameters.ParametersMetadata>, string>>(
                () => loadGenderCache(path),
                LazyThreadSafetyMode.ExecutionAndPublication
            );
            _printerTypeList = new Lazy<IDictionary<PrinterType, string>>(
                Installed,
                LazyThreadSafetyMode.ExecutionAndPublication
            );
        }

        private IDictionary<PrinterType, string> Installed()
        {
            var installedPrinters = new Dictionary<PrinterType, string>();
            // Reading the cache here triggers the file load if it has not run yet, so the first
            // PrinterTypeList access can surface a load failure.
            foreach (var parameters in _parametersCache.Value.Item1)
                if (parameters.Value != null)
                    installedPrinters.Add(parameters.Key, parameters.Value.Gender.model);

            return installedPrinters;
        }

        private static GetAllGendersResponse ReadFromFile(string fileName)
        {
            using (var file = File.OpenRead(fileName))
            {
                return Serializer.Deserialize<GetAllGendersResponse>(file);
            }
        }

        public string Version => _parametersCache.Value.Item2;

        public Peldenor.Parameters.Parameters.ParametersMetadata FromPrinterType(PrinterType printerType)
        {
            Peldenor.Parameters.Parameters.ParametersMetadata parameters;

            // A type absent from the cache and a type mapped to null both end in
            // NotInstalledPrinterType.
            if (_parametersCache.Value.Item1.TryGetValue(printerType, out parameters))
            {
                if (parameters != null)
                    return parameters;
            }

            throw new NotInstalledPrinterType(printerType);
        }

        public IDictionary<PrinterType, string> PrinterTypeList => _printerTypeList.Value;


        //Given a path, load the genders bin and map each printer type to its parameters
        internal Tuple<Dictionary<PrinterType, Peldenor.Parameters.Parameters.ParametersMetadata>, string> loadGenderCache(string path)
        {
            try
            {
                var cache = new Dictionary<PrinterType, Peldenor.Parameters.Parameters.ParametersMetadata>();
                var reponse = ReadFromFile(System.IO.Path.Combine(path, GENDERS_BIN));

                var version = reponse.version;
                Logger.Info("genders bin version:" + version);
                reponse.genders.ForEach(gender =>
                {
                    cache.Add(gender.type, new Peldenor.Parameters.Parameters.ParametersMetadata(gender));
                });

                // Dictionary.Add throws on a repeated key, so a type listed twice, or listed both
                // as a gender and as not installed, fails the whole load.
                reponse.notinstalled.ForEach(type =>
                {
                    cache.Add(type, null);
                });

                return new Tuple<Dictionary<PrinterType, Peldenor.Parameters.Parameters.ParametersMetadata>, string>(cache, version);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to load genders bin");
                // A bare throw keeps the original stack trace after logging, so readers of the
                // lazy values see the real cause.
                throw;
            }
        }
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
