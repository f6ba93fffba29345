/*
 * Regroups six lists of report rows into one entry per user. Each entry pairs the user value with
 * a tuple of six lists, one slot per input. The inputs are walked one after another; each walk
 * finds runs of consecutive rows with the same Usuario, looks up that user's entry in the shared
 * result list or creates a new one, and appends the run's rows to the tuple slot for that input.
 * Because all six walks share one result list, a user seen in an earlier input reuses the same
 * entry later. Entries keep the order in which users first appear, from numeracion through
 * porTipo, except that a null-user entry at the front is moved to the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Tuple slots map Item1 to numeracion, Item2 to ultimoEmitido, Item3 to
        /// ultimoEmitidoEnContingencia, Item4 to cantidadComprobantes, Item5 to totales and Item6
        /// to porTipo. Item2, Item3 and Item6 share one element type, so a row put in the wrong one
        /// of these still compiles. A null input is skipped, but a non-null empty input makes its
        /// [0] access throw ArgumentOutOfRangeException. Rows need not be sorted by user, because
        /// separate runs of one user merge into one entry in input order.
        /// </summary>
        private List<KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>> GroupCierreDeOperacionesByUser(List<ReporteCierreDeOperacionesNumeracion> numeracion, List<ReporteCierreDeOperacionesUltimoEmitido> ultimoEmitido, List<ReporteCierreDeOperacionesUltimoEmitido> ultimoEmitidoEnContingencia, List<ReporteCierreDeOperacionesCantidadComprobantes> cantidadComprobantes, List<ReporteCierreDeOperacionesTotales> totales, List<ReporteCierreDeOperacionesUltimoEmitido> porTipo)
        {
            // This list is both the result and the lookup table for every block. Entries are found
            // by a linear scan on Key, and keys stay unique only because each block checks before
            // it adds.
            List<KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>> newReporteList = new List<KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>>();

            

            if (numeracion != null)
            {
                // The first row seeds the current run, so an empty but non-null numeracion throws
                // here.
                var previousUser = numeracion[0].Usuario;
                // The first user's entry is built here but not listed yet. It is added only when
                // its run ends, either at a user change or after the loop.
                var userReport = new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(numeracion[0].Usuario,
                            new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                        new List<ReporteCierreDeOperacionesNumeracion>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                        new List<ReporteCierreDeOperacionesTotales>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                // Worked example with users A, A, B, A: both A rows go to A's Item1. At B, A is
                // listed and B is created. At the last A, B is listed and the lookup finds A, so
                // the row joins A. After the loop A is already listed, giving [A with 3 rows, B
                // with 1 row].
                foreach (var userNumeracionReportEntity in numeracion)
                {
                    // A change of Usuario between neighbouring rows ends a run. Later consecutive
                    // rows of the same user go to the else branch.
                    if (userNumeracionReportEntity.Usuario != previousUser)
                    {
                        // The run that just ended is appended, unless already listed, before the
                        // lookup below, so that lookup can find it.
                        if (newReporteList.Where(r => r.Key == userReport.Key).Count() == 0)
                            newReporteList.Add(userReport);
                        // The new user is found only if it had an earlier run, since the current
                        // run's entry is listed only once that run ends.
                        if (newReporteList.Where(r => r.Key == userNumeracionReportEntity.Usuario).Count() > 0)
                        {
                            // KeyValuePair is a struct, but its Value is the same Tuple object, so
                            // this copy shares the six lists with the stored entry and rows added
                            // through it appear in the result.
                            userReport = newReporteList.Where(r => r.Key == userNumeracionReportEntity.Usuario).First();
                        }
                        else
                        {
                            // This is the user's first run, so a fresh entry with six empty lists
                            // is created and listed when the run ends.
                            userReport = new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(userNumeracionReportEntity.Usuario,
                                new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                                    new List<ReporteCierreDeOperacionesNumeracion>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                                    new List<ReporteCierreDeOperacionesTotales>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                        }

                        // Updating previousUser here keeps the following rows of this user in the
                        // else branch.
                        previousUser = userNumeracionReportEntity.Usuario;
                        // The row that triggered the switch belongs to the new user, so it is
                        // added only after userReport points at that user's entry.
                        userReport.Value.Item1.Add(userNumeracionReportEntity);
                    }
                    else
                    {
                        // Same user as the previous row, so the row joins the current run.
                        userReport.Value.Item1.Add(userNumeracionReportEntity);
                    }
                }
                // The last run is not followed by a user change, so it is appended here unless
                // already listed.
                if (newReporteList.Where(r => r.Key == userReport.Key).Count() == 0)
                    newReporteList.Add(userReport);
            }

            // The other five blocks use the same run walk, but track with IsNewReport whether
            // userReport is already listed instead of searching the result when a run ends.
            if (ultimoEmitido != null)
            {
                // ultimoEmitido must hold at least one row here, or [0] throws.
                var previousUser = ultimoEmitido[0].Usuario;
                // IsNewReport is true exactly while userReport was created in this block and has
                // not been added to newReporteList. It keeps an entry from being added twice or
                // not at all.
                bool IsNewReport = false;
                // The first user reuses an entry from an earlier block when one exists, so both
                // inputs end up under one key; otherwise an empty entry is made.
                var userReport = newReporteList.Where(r => r.Key == ultimoEmitido[0].Usuario).Count() > 0 ?
                    newReporteList.Where(r => r.Key == ultimoEmitido[0].Usuario).First() :
                    new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(ultimoEmitido[0].Usuario,
                        new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                        new List<ReporteCierreDeOperacionesNumeracion>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                        new List<ReporteCierreDeOperacionesTotales>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                // Repeats the lookup from the statement above to decide whether the picked entry
                // still has to be added.
                if (newReporteList.Where(r => r.Key == ultimoEmitido[0].Usuario).Count() == 0)
                {
                    IsNewReport = true;
                }
                // Worked example: the result already holds A and B, and ultimoEmitido rows are C
                // then A. C is not listed, so it starts pending. At A, C is added and the flag
                // cleared, then A is found and gets the row in Item2. Nothing is pending after the
                // loop, so the order is A, B, C.
                foreach (var userUltimoEmitidoReportEntity in ultimoEmitido)
                {
                    if (userUltimoEmitidoReportEntity.Usuario != previousUser)
                    {
                        // Listing the ended run before the lookup lets a later run of the same
                        // user in this input find it instead of creating a second entry.
                        if (IsNewReport)
                        {
                            newReporteList.Add(userReport);
                            IsNewReport = false;
                        }

                        // Users listed by earlier blocks, or by earlier runs of this input, are
                        // reused here.
                        if (newReporteList.Where(r => r.Key == userUltimoEmitidoReportEntity.Usuario).Count() > 0)
                        {
                            userReport = newReporteList.Where(r => r.Key == userUltimoEmitidoReportEntity.Usuario).First();
                        }
                        else
                        {
                            // The fresh entry is marked pending so it is added at the next user
                            // change or after the loop.
                            IsNewReport = true;
                            userReport = new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(userUltimoEmitidoReportEntity.Usuario,
                                new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                                    new List<ReporteCierreDeOperacionesNumeracion>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                                    new List<ReporteCierreDeOperacionesTotales>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                        }


                        previousUser = userUltimoEmitidoReportEntity.Usuario;
                        // As in the numeracion block, the switching row is added only after
                        // userReport points at its own user's entry.
                        userReport.Value.Item2.Add(userUltimoEmitidoReportEntity);
                    }
                    else
                        userReport.Value.Item2.Add(userUltimoEmitidoReportEntity);
                }
                // The last run has no following user change, so a still-pending entry is added
                // here.
                if (IsNewReport)
                {
                    newReporteList.Add(userReport);
                }
            }

            // Same walk as the ultimoEmitido block, filling Item3. A user seen only here gets an
            // entry whose other slots stay empty.
            if (ultimoEmitidoEnContingencia != null)
            {
                // An empty but non-null ultimoEmitidoEnContingencia throws at this [0].
                var previousUser = ultimoEmitidoEnContingencia[0].Usuario;
                bool IsNewReport = false;
                var userReport = newReporteList.Where(r => r.Key == ultimoEmitidoEnContingencia[0].Usuario).Count() > 0 ?
                    newReporteList.Where(r => r.Key == ultimoEmitidoEnContingencia[0].Usuario).First() :
                    new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(ultimoEmitidoEnContingencia[0].Usuario,
                        new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                        new List<ReporteCierreDeOperacionesNumeracion>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                        new List<ReporteCierreDeOperacionesTotales>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                if (newReporteList.Where(r => r.Key == ultimoEmitidoEnContingencia[0].Usuario).Count() == 0)
                {
                    IsNewReport = true;
                }
                // Each row lands in Item3 of its user's entry, with flag handling identical to the
                // ultimoEmitido block.
                foreach (var userUltimoEmitidoEnContingenciaReportEntity in ultimoEmitidoEnContingencia)
                {
                    if (userUltimoEmitidoEnContingenciaReportEntity.Usuario != previousUser)
                    {
                        if (IsNewReport)
                        {
                            newReporteList.Add(userReport);
                            IsNewReport = false;
                        }

                        if (newReporteList.Where(r => r.Key == userUltimoEmitidoEnContingenciaReportEntity.Usuario).Count() > 0)
                        {
                            userReport = newReporteList.Where(r => r.Key == userUltimoEmitidoEnContingenciaReportEntity.Usuario).First();
                        }
                        else
                        {
                            IsNewReport = true;
                            userReport = new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(userUltimoEmitidoEnContingenciaReportEntity.Usuario,
                                new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                                    new List<ReporteCierreDeOperacionesNumeracion>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                                    new List<ReporteCierreDeOperacionesTotales>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                        }


                        previousUser = userUltimoEmitidoEnContingenciaReportEntity.Usuario;
                        // The switching row goes into Item3 of the entry just selected.
                        userReport.Value.Item3.Add(userUltimoEmitidoEnContingenciaReportEntity);
                    }
                    else
                        userReport.Value.Item3.Add(userUltimoEmitidoEnContingenciaReportEntity);
                }
                if (IsNewReport)
                {
                    newReporteList.Add(userReport);
                }
            }

            // Same walk for cantidadComprobantes, filling Item4. The blocks never depend on each
            // other's row order, only on the shared result list.
            if (cantidadComprobantes != null)
            {
                var previousUser = cantidadComprobantes[0].Usuario;
                bool IsNewReport = false;
                var userReport = newReporteList.Where(r => r.Key == cantidadComprobantes[0].Usuario).Count() > 0 ?
                    newReporteList.Where(r => r.Key == cantidadComprobantes[0].Usuario).First() :
                    new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(cantidadComprobantes[0].Usuario,
                        new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                        new List<ReporteCierreDeOperacionesNumeracion>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                        new List<ReporteCierreDeOperacionesTotales>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                if (newReporteList.Where(r => r.Key == cantidadComprobantes[0].Usuario).Count() == 0)
                {
                    IsNewReport = true;
                }
                // Consecutive rows form a run, and separate runs of one user merge into the same
                // entry, as in the earlier blocks.
                foreach (var userCantidadComprobantesReportEntity in cantidadComprobantes)
                {
                    if (userCantidadComprobantesReportEntity.Usuario != previousUser)
                    {
                        if (IsNewReport)
                        {
                            newReporteList.Add(userReport);
                            IsNewReport = false;
                        }

                        if (newReporteList.Where(r => r.Key == userCantidadComprobantesReportEntity.Usuario).Count() > 0)
                        {
                            userReport = newReporteList.Where(r => r.Key == userCantidadComprobantesReportEntity.Usuario).First();
                        }
                        else
                        {
                            IsNewReport = true;
                            userReport = new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(userCantidadComprobantesReportEntity.Usuario,
                                new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                                    new List<ReporteCierreDeOperacionesNumeracion>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                                    new List<ReporteCierreDeOperacionesTotales>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                        }


                        previousUser = userCantidadComprobantesReportEntity.Usuario;
                        // Item4 is the only slot typed for
                        // ReporteCierreDeOperacionesCantidadComprobantes, so the compiler rejects
                        // a wrong slot here.
                        userReport.Value.Item4.Add(userCantidadComprobantesReportEntity);
                    }
                    else
                        userReport.Value.Item4.Add(userCantidadComprobantesReportEntity);
                }
                if (IsNewReport)
                {
                    newReporteList.Add(userReport);
                }
            }

            // Same walk for totales, filling Item5.
            if (totales != null)
            {
                var previousUser = totales[0].Usuario;
                bool IsNewReport = false;
                var userReport = newReporteList.Where(r => r.Key == totales[0].Usuario).Count() > 0 ?
                    newReporteList.Where(r => r.Key == totales[0].Usuario).First() :
                    new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(totales[0].Usuario,
                        new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                        new List<ReporteCierreDeOperacionesNumeracion>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                        new List<ReporteCierreDeOperacionesTotales>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                if (newReporteList.Where(r => r.Key == totales[0].Usuario).Count() == 0)
                {
                    IsNewReport = true;
                }
                // A user found only in totales is appended after all earlier entries, with every
                // slot empty except Item5.
                foreach (var userTotalesReportEntity in totales)
                {
                    if (userTotalesReportEntity.Usuario != previousUser)
                    {
                        if (IsNewReport)
                        {
                            newReporteList.Add(userReport);
                            IsNewReport = false;
                        }

                        if (newReporteList.Where(r => r.Key == userTotalesReportEntity.Usuario).Count() > 0)
                        {
                            userReport = newReporteList.Where(r => r.Key == userTotalesReportEntity.Usuario).First();
                        }
                        else
                        {
                            IsNewReport = true;
                            userReport = new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(userTotalesReportEntity.Usuario,
                                new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                                    new List<ReporteCierreDeOperacionesNumeracion>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                                    new List<ReporteCierreDeOperacionesTotales>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                        }


                        previousUser = userTotalesReportEntity.Usuario;
                        // The switching row goes into Item5 of the entry just selected.
                        userReport.Value.Item5.Add(userTotalesReportEntity);
                    }
                    else
                        userReport.Value.Item5.Add(userTotalesReportEntity);
                }
                if (IsNewReport)
                {
                    newReporteList.Add(userReport);
                }
            }
            // Same walk for porTipo, filling Item6. This is the last block, so users first seen
            // here come after all others, before the null-key move.
            if (porTipo != null)
            {
                var previousUser = porTipo[0].Usuario;
                bool IsNewReport = false;
                var userReport = newReporteList.Where(r => r.Key == porTipo[0].Usuario).Count() > 0 ?
                    newReporteList.Where(r => r.Key == porTipo[0].Usuario).First() :
                    new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(porTipo[0].Usuario,
                        new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                        new List<ReporteCierreDeOperacionesNumeracion>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                        new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                        new List<ReporteCierreDeOperacionesTotales>(),
                        new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                if (newReporteList.Where(r => r.Key == porTipo[0].Usuario).Count() == 0)
                {
                    IsNewReport = true;
                }
                // porTipo rows share their element type with Item2 and Item3, so only the ItemN
                // name keeps them in the right slot.
                foreach (var userPorTipoReportEntity in porTipo)
                {
                    if (userPorTipoReportEntity.Usuario != previousUser)
                    {
                        if (IsNewReport)
                        {
                            newReporteList.Add(userReport);
                            IsNewReport = false;
                        }

                        if (newReporteList.Where(r => r.Key == userPorTipoReportEntity.Usuario).Count() > 0)
                        {
                            userReport = newReporteList.Where(r => r.Key == userPorTipoReportEntity.Usuario).First();
                        }
                        else
                        {
                            IsNewReport = true;
                            userReport = new KeyValuePair<string, Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>>(userPorTipoReportEntity.Usuario,
                                new Tuple<List<ReporteCierreDeOperacionesNumeracion>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesUltimoEmitido>, List<ReporteCierreDeOperacionesCantidadComprobantes>, List<ReporteCierreDeOperacionesTotales>, List<ReporteCierreDeOperacionesUltimoEmitido>>(
                                    new List<ReporteCierreDeOperacionesNumeracion>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>(),
                                    new List<ReporteCierreDeOperacionesCantidadComprobantes>(),
                                    new List<ReporteCierreDeOperacionesTotales>(),
                                    new List<ReporteCierreDeOperacionesUltimoEmitido>()));
                        }


                        previousUser = userPorTipoReportEntity.Usuario;
                        // The switching row goes into Item6 of the entry just selected.
                        userReport.Value.Item6.Add(userPorTipoReportEntity);
                    }
                    else
                        userReport.Value.Item6.Add(userPorTipoReportEntity);
                }
                // Adds the final pending entry from porTipo.
                if (IsNewReport)
                {
                    newReporteList.Add(userReport);
                }
            }



            // This check guards the [0] access below. The list is empty only when every input was
            // null.
            if (newReporteList.Count > 0)
            {
                // Only index 0 is checked, so a null-keyed entry anywhere else stays in place. For
                // example, keys [null, A, B] become [A, B, null].
                if (newReporteList[0].Key == null)
                {
                    var defaultRemove = newReporteList[0];
                    // Remove scans from the start, so it drops the entry at index 0. Add then puts
                    // that same entry, with its lists, at the end.
                    newReporteList.Remove(defaultRemove);
                    newReporteList.Add(defaultRemove);
                }
            }

            // Entries are returned with the same list objects the rows were added to; nothing is
            // copied.
            return newReporteList;
        }
    }
}
