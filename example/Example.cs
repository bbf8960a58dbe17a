/*
 * Prints each command-line argument evaluated as script, then imports System.Data into a
 * CustomEval engine and runs a DataTable script.
 */
#:project ../src/CustomEval.csproj
using System;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;

foreach (String arg in args)
   Console.WriteLine(CustomEval.eval(arg));

VsaEngine engine = ((INeedEngine)new CustomEval()).GetEngine();
new ScriptImportScope(new GlobalScope(null, engine)).ImportSystemData();
Console.WriteLine(Eval.JScriptEvaluate("var t = new DataTable('orders'); t.Columns.Add('id'); t.TableName + ' ' + t.Columns.Count", null, engine));
