/*
 * Resolves the NorvoRio services from the program's container and checks them against records
 * written directly into NorvoRioContext. Write saves records in a scope of its own, and each test
 * then reads through a new scope. Each test uses its own supplier ids, dates or receipt number, so
 * records do not mix within the shared fixture. The tests cover delivery tickets (filtering,
 * paging, payment and daily totals), supplier updates from the cash box, and oil lots moving
 * through their stages.
 */
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using NorvoRio.Application.Interfaces;
using NorvoRio.Data.Context;
using NorvoRio.Domain.Filters;
using NorvoRio.Domain.Models;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The NorvoRio services as the program registers them, over the mill's records written
    /// through NorvoRioContext.
    /// </summary>
    public class NorvoRioTests : IClassFixture<BackendFactory>
    {
        private readonly BackendFactory _factory;

        public NorvoRioTests(BackendFactory factory)
        {
            _factory = factory;
        }

        private IServiceScope Scope()
        {
            return _factory.Services.CreateScope();
        }

        /// <summary>
        /// SaveChanges fills the generated keys into the passed objects, which is how tests later
        /// read ids such as goods.IdChargementOlive.
        /// </summary>
        private void Write(params object[] records)
        {
            using var scope = Scope();
            var ctx = scope.ServiceProvider.GetRequiredService<NorvoRioContext>();
            ctx.AddRange(records);
            ctx.SaveChanges();
        }

        /// <summary>
        /// Builds a delivery ticket whose entry and final unit prices are the same. By default it
        /// is an uncounted purchase in the received status.
        /// </summary>
        private static ChargementOlive Ticket(int supplier, DateTime date, double price, double net, bool counted = false, string type = "Achat", string status = "Réceptionné")
        {
            return new ChargementOlive { id_fournisseur_olive = supplier, DateEntree = date, PrixUnitaireFinal = price, PrixUnitaireEntree = price, PoidsNet = net, tag_comptabilise = counted, TypeEntreeLotOlive = type, StatuOlive = status };
        }

        [Fact]
        public void DeliveriesAreFilteredSortedPagedAndOpenTicketsListed()
        {
            var day = new DateTime(2026, 11, 2);
            var goods = Ticket(11, day, 2.5, 4000);
            var service = Ticket(11, day, 0.3, 1000, type: "Service Extraction");
            var later = Ticket(11, day.AddDays(1), 2.5, 1000);
            // For supplier 11 on the day, this adds a counted ticket, a cancelled one and a
            // zero-price one besides goods and service. Supplier 12 and the next-day ticket lie
            // outside the filter.
            Write(goods, service, later, Ticket(11, day, 2.5, 3000, counted: true), Ticket(11, day, 2.5, 2000, status: "Annulé"), Ticket(11, day, 0, 1500),
                Ticket(12, day, 2.5, 5000), Ticket(11, day, 0.3, 800, counted: true, type: "Service Extraction"));

            using var scope = Scope();
            var deliveries = scope.ServiceProvider.GetRequiredService<IChargementOliveService>();
            var filter = new ChargementOliveFilter { SupplierId = 11, Date = day, IsCounted = false, SortColumn = "PoidsNet", SortDirection = "asc", Page = 1, PageSize = 2 };
            // Four tickets match (supplier 11, that day, uncounted), weighing 1000, 1500, 2000 and
            // 4000, with the cancelled, zero-price and service ones included. Ascending, page 1 of
            // size 2 gives 1000 and 1500.
            Assert.Equal(new double?[] { 1000, 1500 }, deliveries.GetAll(filter, out var count).Select(c => c.PoidsNet));
            Assert.Equal(4, count);
            filter.Page = 2;
            // With no direction the order is descending (4000, 2000, 1500, 1000), so page 2 holds
            // 1500 and 1000.
            filter.SortDirection = null;
            Assert.Equal(new double?[] { 1500, 1000 }, deliveries.GetAll(filter, out count).Select(c => c.PoidsNet));

            // The service, counted, cancelled and zero-price tickets are left out, leaving goods
            // and later. The ids are sorted here because the method's own order is not asserted.
            Assert.Equal(new[] { goods.IdChargementOlive, later.IdChargementOlive }, deliveries.GetBySupplierId(11).Select(c => c.IdChargementOlive).OrderBy(id => id));
            // Only the uncounted service ticket comes back; the counted 800 one is left out.
            Assert.Equal(service.IdChargementOlive, deliveries.GetServiceTicketsBySupplierId(11).Single().IdChargementOlive);
            Assert.Equal(4000, deliveries.GetById(goods.IdChargementOlive).PoidsNet);
            Assert.Null(deliveries.GetById(-1));
        }

        [Fact]
        public void TicketsAreCountedWhenPaidInFull()
        {
            var day = new DateTime(2026, 11, 3);
            var goods = Ticket(21, day, 2.5, 4000);
            var underpaid = Ticket(21, day, 2.5, 4000);
            var service = Ticket(21, day, 0.3, 1000, type: "Service Extraction");
            // 1.1 has no exact binary double, so this ticket checks full payment when the price
            // times the weight is not exact.
            var decimalPrice = Ticket(21, day, 1.1, 3000);
            Write(goods, underpaid, service, decimalPrice);

            using var scope = Scope();
            var deliveries = scope.ServiceProvider.GetRequiredService<IChargementOliveService>();
            // Paying 10 counts this 2.5 × 4000 ticket, while 9 leaves an identical one uncounted,
            // and 3.3 counts 1.1 × 3000. Each full payment equals price times weight divided by
            // 1000.
            Assert.True(deliveries.SetTicketStatusCounted(goods.IdChargementOlive, 10).tag_comptabilise);
            Assert.True(deliveries.SetTicketStatusCounted(decimalPrice.IdChargementOlive, 3.3).tag_comptabilise);
            // An underpaid ticket stays uncounted, but the partial amount is stored in
            // montant_paye.
            var partly = deliveries.SetTicketStatusCounted(underpaid.IdChargementOlive, 9);
            Assert.False(partly.tag_comptabilise);
            Assert.Equal(9, partly.montant_paye);
            // Paying 1 against the service ticket's 0.3 × 1000 / 1000 = 0.3 also counts it, so
            // overpaying is accepted.
            Assert.True(deliveries.SetTicketStatusCounted(service.IdChargementOlive, 1).tag_comptabilise);
            // Once counted, a ticket drops out of the supplier's open tickets.
            Assert.DoesNotContain(deliveries.GetBySupplierId(21), c => c.IdChargementOlive == goods.IdChargementOlive);
        }

        [Fact]
        public void TotalsOfADateAndTheAverageOfTheWeekBefore()
        {
            var day = new DateTime(2026, 11, 15);
            // The day holds 2 × 1000 counted and 3 × 1000 uncounted, plus a cancelled ticket and a
            // zero-price one. Earlier days hold 700 at day−1 and at day−7, and 10000 at day−8.
            Write(Ticket(31, day.AddHours(9), 2, 1000, counted: true), Ticket(31, day.AddHours(10), 3, 1000), Ticket(31, day, 2, 500, status: "Annulé"), Ticket(31, day, 0, 700),
                Ticket(31, day.AddDays(-1), 1, 700), Ticket(31, day.AddDays(-7), 1, 700), Ticket(31, day.AddDays(-8), 1, 10000));

            using var scope = Scope();
            var deliveries = scope.ServiceProvider.GetRequiredService<IChargementOliveService>();
            // 5000 = 2000 + 3000, so the cancelled 2 × 500 is not counted and the zero-price
            // ticket adds nothing.
            Assert.Equal(5000, deliveries.getTotalAmountOfDate(day));
            Assert.Equal(2000, deliveries.getTotalCountedAmountOfDate(day));
            Assert.Equal(3000, deliveries.getTotalUncountedAmountOfDate(day));
            // The seven days before give (700 + 700) / 7 = 200. The day itself and the 10000 of
            // day−8 fall outside.
            Assert.Equal(200, deliveries.getTotalAmountOfLastWeek(day));
        }

        [Fact]
        public void SuppliersAreUpdatedFromTheCashBoxKeepingTheirActiveFlag()
        {
            var supplier = new Fournisseur_Olive { nom_fournisseur_olive = "Ferme Ennour", tag_actif = true, siteId_huilerie = 1 };
            Write(supplier);

            using (var scope = Scope())
            {
                var suppliers = scope.ServiceProvider.GetRequiredService<IFournisseurOliveService>();
                // The incoming tag_actif of false is ignored. The active flag is kept while the
                // name and phone are replaced.
                var updated = suppliers.UpdateFromCB(new Fournisseur_Olive { id_fournisseur_olive = supplier.id_fournisseur_olive, nom_fournisseur_olive = "Ferme Ennour SARL", tel_fournisseur_olive = "74000000", tag_actif = false });
                Assert.True(updated.tag_actif);
                // An unknown id gives null.
                Assert.Null(suppliers.UpdateFromCB(new Fournisseur_Olive { id_fournisseur_olive = -1 }));
            }
            // A new scope reads the stored row back, showing the change was saved and not only
            // returned.
            using (var scope = Scope())
            {
                var stored = scope.ServiceProvider.GetRequiredService<NorvoRioContext>().Fournisseur_Olives.Find(supplier.id_fournisseur_olive);
                Assert.Equal("Ferme Ennour SARL", stored.nom_fournisseur_olive);
                Assert.Equal("74000000", stored.tel_fournisseur_olive);
                Assert.True(stored.tag_actif);
            }
        }

        [Fact]
        public void OilLotsAreListedWithoutExtractedOnesAndMoveThroughTheirStages()
        {
            // Lot 1, whose status is "Extrait " as written, is the lot the listing below leaves
            // out.
            Write(new LotOliveHuile { NumLot = 1, NumQuitance = "Q-41", StatuHuile = "Extrait " }, new LotOliveHuile { NumLot = 2, NumQuitance = "Q-41", StatuHuile = "Malaxage" },
                new LotOliveHuile { NumLot = 3, NumQuitance = "Q-41", StatuHuile = "Broyage" }, new LotOliveHuile { NumLot = 4, NumQuitance = "Q-41", StatuHuile = "En Cours d'extraction" });

            using var scope = Scope();
            var lots = scope.ServiceProvider.GetRequiredService<ILotOliveHuileService>();
            var filter = new LotOliveHuileFilter { NumQuitance = "Q-41", SortColumn = "NumLot", SortDirection = "asc", Page = 1, PageSize = 2 };
            // With lot 1 left out three lots match. Ascending by NumLot, page 1 of size 2 holds
            // lots 2 and 3.
            Assert.Equal(new int?[] { 2, 3 }, lots.GetAll(filter, out var count).Select(l => l.NumLot));
            Assert.Equal(3, count);
            filter = new LotOliveHuileFilter { NumQuitance = "Q-41", StatuHuile = "Broyage", SortColumn = "NumLot", Page = 1, PageSize = 5 };
            var lot = lots.GetAll(filter, out count).Single();
            Assert.Equal(3, lots.GetById(lot.IdLotOliveHuile).NumLot);

            var now = DateTime.Now;
            // Only grinding fields are sent and the end water counter is missing, so the lot stays
            // in Broyage.
            lot = new LotOliveHuile { IdLotOliveHuile = lot.IdLotOliveHuile, StatuHuile = "Broyage", NumBroyeur = 1, HrDebutBroyage = now, HrFinBroyage = now, VitesseVis = 3, CompteurEauDebutBroyage = 1200 };
            Assert.Equal("Broyage", lots.Update(lot).StatuHuile);
            lot.CompteurEauFinBroyage = 1250;
            // With CompteurEauFinBroyage now set, the grinding stage is complete and the lot moves
            // to Malaxage.
            var stored = lots.Update(lot);
            Assert.Equal("Malaxage", stored.StatuHuile);
            Assert.Equal(1250, stored.CompteurEauFinBroyage);
            var extracting = lots.GetAll(new LotOliveHuileFilter { NumLot = 4, SortColumn = "NumLot", Page = 1, PageSize = 5 }, out count).Single();
            // A lot in the extraction status that is given complete grinding fields is also set to
            // Malaxage.
            Assert.Equal("Malaxage", lots.Update(new LotOliveHuile { IdLotOliveHuile = extracting.IdLotOliveHuile, StatuHuile = "En Cours d'extraction", NumBroyeur = 2, HrDebutBroyage = now, HrFinBroyage = now, VitesseVis = 3, CompteurEauDebutBroyage = 1, CompteurEauFinBroyage = 2 }).StatuHuile);

            // Each later update sends only its own stage's fields and moves the lot one stage on:
            // Décantation, then Séparation, then Fin séparation.
            Assert.Equal("Décantation", lots.Update(new LotOliveHuile { IdLotOliveHuile = lot.IdLotOliveHuile, StatuHuile = "Malaxage", HrDebutMalaxage = now, HrFinMalaxage = now, TempsSejour = 30, TemperatureMalaxage = 27, CompteurEauDebutMalaxage = 1, CompteurEauFinMalaxage = 2 }).StatuHuile);
            Assert.Equal("Séparation", lots.Update(new LotOliveHuile { IdLotOliveHuile = lot.IdLotOliveHuile, StatuHuile = "Décantation", DebitPompePatte = 4, HrDebutDecontation = now, HrFinDecontation = now, TemperatureEauPompePatte = 25,
                CompteurEauDebutPompePatte = 1, CompteurEauFinPompePatte = 2, CompteurEauDebutNettoyage = 3, CompteurEauFinNettoyage = 4 }).StatuHuile);
            stored = lots.Update(new LotOliveHuile { IdLotOliveHuile = lot.IdLotOliveHuile, StatuHuile = "Séparation", HrDebutSeparation = now, HrFinSeparation = now, QteHuileProduite = 640, CompteurEauDebutSeparation = 1, CompteurEauFinSeparation = 2 });
            Assert.Equal("Fin séparation", stored.StatuHuile);
            Assert.Equal(640, stored.QteHuileProduite);
            // The grinding counter survives updates that did not send it, so fields left unset do
            // not overwrite stored values.
            Assert.Equal(1250, stored.CompteurEauFinBroyage);
        }
    }
}
