/*
 * Drives the cash box, operation type, analytical assignment, third party, operation, movement and
 * closing services through the host's own dependency injection, against the SQLite files of one
 * shared factory. Every helper and every step opens a new scope, so each read goes through a fresh
 * context and shows what was really saved, not what a context still tracks. All tests in the class
 * share one database, so each test makes its own cash box, types and parties. The per-box numbers
 * the tests assert therefore start at 1 whatever the other tests have written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using OilMill_CashBox_Backend.CashBoxs.Application.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Data.Context;
using OilMill_CashBox_Backend.CashBoxs.Domain.Filters;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The cash box services as the program registers them; the current campaign and the site's
    /// initial-balance operation type are written through CashBoxsContext.
    /// </summary>
    public class CashBoxesTests : IClassFixture<BackendFactory>
    {
        private readonly BackendFactory _factory;
        /// <summary>
        /// This is the campaign that is not current; the operation test writes into it to show that
        /// numbering and listings ignore it.
        /// </summary>
        private readonly int _pastCampaignId;

        /// <summary>
        /// xUnit builds a new instance of the class for each test but shares one factory, so this
        /// runs before every test against the same database.
        /// </summary>
        public CashBoxesTests(BackendFactory factory)
        {
            _factory = factory;
            using var scope = Scope();
            var ctx = S<CashBoxsContext>(scope);
            // The Any guard seeds the two campaigns and the initial-balance type only on the first
            // run; later runs only look up the past campaign.
            if (!ctx.Campaigns.Any())
            {
                ctx.Campaigns.AddRange(new Campaign { Label = "2025", IsCurrent = false }, new Campaign { Label = "2026", IsCurrent = true });
                // Closing a period adds an opening movement of an initial-balance type, and the
                // closing test relies on this seeded type for site 1.
                ctx.OperationTypes.Add(new OperationType { Label = "Solde initial", IsInitialBalance = true, SiteId = 1 });
                ctx.SaveChanges();
            }
            // Single needs exactly one non-current campaign, which holds as long as only this seed
            // adds campaigns.
            _pastCampaignId = ctx.Campaigns.Single(c => !c.IsCurrent).Id;
        }

        private IServiceScope Scope()
        {
            return _factory.Services.CreateScope();
        }

        private static T S<T>(IServiceScope scope)
        {
            return scope.ServiceProvider.GetRequiredService<T>();
        }

        /// <summary>
        /// The type is saved through its own short-lived scope, so the returned entity is detached
        /// and only its Id is used later.
        /// </summary>
        private OperationType Type(string label, bool cashing = false, bool balanceUpdate = false)
        {
            using var scope = Scope();
            return S<IOperationTypeService>(scope).Create(new OperationType { Label = label, IsCashing = cashing, WithBalanceUpdate = balanceUpdate, SiteId = 1 });
        }

        private CashBox Box(string name, double balance = 0)
        {
            using var scope = Scope();
            return S<ICashBoxService>(scope).Create(new CashBox { Name = name, CashBalance = balance, SiteId = 1 });
        }

        private ThirdParty Party(string name, double balance = 0, bool oliveSupplier = false, int idFromAM = 0)
        {
            using var scope = Scope();
            return S<IThirdPartyService>(scope).Create(new ThirdParty { Name = name, Balance = balance, IsOliveSupplier = oliveSupplier, IdFromAM = idFromAM, SiteId = 1 });
        }

        /// <summary>
        /// Amount is the sum of both sides; each call in these tests passes zero on one side. A
        /// cashBoxId of 0 leaves the box unset.
        /// </summary>
        private static Movement Move(int typeId, double incoming, double outgoing, DateTime date, int cashBoxId = 0)
        {
            return new Movement { Date = date, Label = "m", OperationTypeId = typeId, CashBoxId = cashBoxId, IncomingAmount = incoming, OutcomingAmount = outgoing, Amount = incoming + outgoing, SiteId = 1 };
        }

        /// <summary>
        /// The balance is read back in a new scope so that it reflects the database and not an
        /// entity cached by an earlier context.
        /// </summary>
        private double BalanceOf(int cashBoxId)
        {
            using var scope = Scope();
            return S<ICashBoxService>(scope).GetById(cashBoxId).CashBalance;
        }

        private double BalanceOfParty(int thirdPartyId)
        {
            using var scope = Scope();
            return S<IThirdPartyService>(scope).GetById(thirdPartyId).Balance;
        }

        [Fact]
        public void CashBoxesKeepTheirOperationTypeLinks()
        {
            var a = Type("Box link A");
            var b = Type("Box link B");
            var c = Type("Box link C");
            int id;
            using (var scope = Scope())
            {
                id = S<ICashBoxService>(scope).Create(new CashBox { Name = "Desk 1", SiteId = 1, CashBoxOperationTypes = new List<CashBoxOperationType> { new CashBoxOperationType { OperationTypeId = a.Id } } }).Id;
            }
            using (var scope = Scope())
            {
                var service = S<ICashBoxService>(scope);
                // Each of the three read paths must load the link together with its OperationType,
                // or the Label access would fail.
                Assert.Equal("Box link A", service.GetAll().Single(c => c.Id == id).CashBoxOperationTypes.Single().OperationType.Label);
                Assert.Equal("Box link A", service.GetById(id).CashBoxOperationTypes.Single().OperationType.Label);
                Assert.Equal("Box link A", service.GetOperationTypes(id).Single().OperationType.Label);
                // b and c are added to the existing a link, which gives the three ids asserted in
                // the next scope.
                service.AddOperationTypesToCashBox(id, new[] { b, c });
            }
            using (var scope = Scope())
            {
                var service = S<ICashBoxService>(scope);
                Assert.Equal(new[] { a.Id, b.Id, c.Id }, service.GetOperationTypes(id).Select(l => l.OperationTypeId).OrderBy(x => x));
                Assert.True(service.DeleteCashBoxOperationType(id, a.Id));
                // Deleting a link that is already gone returns false rather than throwing.
                Assert.False(service.DeleteCashBoxOperationType(id, a.Id));
                Assert.Equal(new[] { b.Id, c.Id }, service.GetOperationTypes(id).Select(l => l.OperationTypeId).OrderBy(x => x));
            }
            using (var scope = Scope())
            {
                // The update carries the links a and b, so a comes back, c is dropped and the
                // box's link list becomes exactly what was sent.
                S<ICashBoxService>(scope).Update(new CashBox { Id = id, Name = "Desk one", SiteId = 1, CashBoxOperationTypes = new List<CashBoxOperationType>
                    { new CashBoxOperationType { CashBoxId = id, OperationTypeId = a.Id }, new CashBoxOperationType { CashBoxId = id, OperationTypeId = b.Id } } });
            }
            using (var scope = Scope())
            {
                var service = S<ICashBoxService>(scope);
                var box = service.GetById(id);
                Assert.Equal("Desk one", box.Name);
                Assert.Equal(new[] { a.Id, b.Id }, box.CashBoxOperationTypes.Select(l => l.OperationTypeId).OrderBy(x => x));
                Assert.True(service.Delete(id));
                Assert.False(service.Delete(id));
                Assert.Null(service.GetById(id));
            }
        }

        [Fact]
        public void OperationTypesAndAnalyticalAssignmentsAreKept()
        {
            var type = Type("zz transport");
            Type("AA charges");
            AnalyticalAssignment assignment;
            using (var scope = Scope())
            {
                var labels = S<IOperationTypeService>(scope).GetAll().Select(t => t.Label).ToList();
                // GetAll is expected in ordinal label order, so "AA charges" comes before "zz
                // transport" even though it was created later.
                Assert.Equal(labels.OrderBy(l => l, StringComparer.Ordinal), labels);
                assignment = S<IAnalyticalAssignmentService>(scope).Create(new AnalyticalAssignment { Label = "Extraction", SiteId = 1 });
            }
            using (var scope = Scope())
            {
                S<IOperationTypeService>(scope).Update(new OperationType { Id = type.Id, Label = "zz transport olives", IsCashing = true, SiteId = 1 });
                S<IAnalyticalAssignmentService>(scope).Update(new AnalyticalAssignment { Id = assignment.Id, Label = "Stockage", SiteId = 1 });
            }
            using (var scope = Scope())
            {
                var types = S<IOperationTypeService>(scope);
                var assignments = S<IAnalyticalAssignmentService>(scope);
                Assert.True(types.GetById(type.Id).IsCashing);
                Assert.Equal("zz transport olives", types.GetById(type.Id).Label);
                Assert.Equal("Stockage", assignments.GetById(assignment.Id).Label);
                Assert.Contains(assignments.GetAll(), a => a.Id == assignment.Id);
                Assert.True(types.Delete(type.Id));
                Assert.False(types.Delete(type.Id));
                Assert.True(assignments.Delete(assignment.Id));
                Assert.False(assignments.Delete(assignment.Id));
                Assert.Null(assignments.GetById(assignment.Id));
            }
        }

        [Fact]
        public void ThirdPartiesAreKeptAndUpdatedFromTheAccountingSystem()
        {
            // IdFromAM 501 is the key the later UpdateFromAM call matches on.
            var supplier = Party("Zitouna", 120, true, 501);
            int partnerId;
            using (var scope = Scope())
            {
                var service = S<IThirdPartyService>(scope);
                partnerId = service.Create(new ThirdParty { Name = "Ammar", Type = ThirdPartyType.Partner, CinNumber = "01234567", PhoneNumber = "71000001", BankDetails = "RIB-9" }).Id;
                var names = service.GetAll().Select(t => t.Name).ToList();
                // Names come back in ordinal order, whatever the creation order.
                Assert.Equal(names.OrderBy(n => n, StringComparer.Ordinal), names);
                // A party with no operations gets an empty Operations collection, not null.
                Assert.Empty(service.GetById(supplier.Id).Operations);
                Assert.Equal(new[] { partnerId }, service.GetByType(ThirdPartyType.Partner).Select(t => t.Id));
            }
            using (var scope = Scope())
            {
                var service = S<IThirdPartyService>(scope);
                // The incoming record carries a new name, a zero balance, the Partner type and no
                // olive flag. It is matched to the stored party by IdFromAM alone and returns the
                // local entity with its own Id.
                var updated = service.UpdateFromAM(new ThirdParty { IdFromAM = 501, Name = "Zitouna SA", Balance = 0, Type = ThirdPartyType.Partner, IsOliveSupplier = false });
                Assert.Equal(supplier.Id, updated.Id);
                // An IdFromAM that matches no party returns null instead of creating one.
                Assert.Null(service.UpdateFromAM(new ThirdParty { IdFromAM = 999, Name = "Unknown" }));
            }
            using (var scope = Scope())
            {
                var stored = S<IThirdPartyService>(scope).GetById(supplier.Id);
                Assert.Equal("Zitouna SA", stored.Name);
                // Of the fields checked, only the name is taken from the update; the balance of
                // 120, the Supplier type and the olive flag stay as they were.
                Assert.Equal(120, stored.Balance);
                Assert.Equal(ThirdPartyType.Supplier, stored.Type);
                Assert.True(stored.IsOliveSupplier);
                S<IThirdPartyService>(scope).Update(new ThirdParty { Id = partnerId, Name = "Ammar & fils", Type = ThirdPartyType.Partner, CinNumber = "01234567", PhoneNumber = "71000001", BankDetails = "RIB-9" });
            }
            using (var scope = Scope())
            {
                var service = S<IThirdPartyService>(scope);
                Assert.Equal("Ammar & fils", service.GetById(partnerId).Name);
                // The third argument names a party to leave out of the check: the partner holds
                // this CIN, so leaving it out gives false. Leaving out the supplier, who lacks it,
                // still gives true.
                Assert.True(service.VerifyExistingAttribute("cin", "01234567", null));
                Assert.False(service.VerifyExistingAttribute("cin", "01234567", partnerId));
                Assert.True(service.VerifyExistingAttribute("cin", "01234567", supplier.Id));
                Assert.True(service.VerifyExistingAttribute("phone", "71000001", null));
                // "creditCard" is checked against BankDetails. The value stored as a CIN is not
                // found under "email", so attribute names are matched one by one.
                Assert.True(service.VerifyExistingAttribute("creditCard", "RIB-9", null));
                Assert.False(service.VerifyExistingAttribute("phone", "99999999", null));
                Assert.False(service.VerifyExistingAttribute("email", "01234567", null));
                Assert.True(service.Delete(partnerId));
                Assert.False(service.Delete(partnerId));
            }
        }

        [Fact]
        public void OperationsMoveTheCashAndTheThirdPartysBalance()
        {
            var box = Box("Operations desk", 1000);
            var purchase = Type("Achat olives", cashing: false, balanceUpdate: true);
            var cashing = Type("Encaissement", cashing: true, balanceUpdate: true);
            var plain = Type("Divers");
            var party = Party("Operations supplier", 500);
            var day = new DateTime(2026, 11, 20, 10, 0, 0);
            Operation first, second;
            using (var scope = Scope())
            {
                // An operation of the past campaign, which numbering and listings leave out.
                var ctx = S<CashBoxsContext>(scope);
                // Number 40 in the past campaign would push the next number to 41 if it counted;
                // the asserted 1 and 2 show it does not.
                ctx.Operations.Add(new Operation { CashBoxId = box.Id, ThirdPartyId = party.Id, OperationTypeId = plain.Id, Number = 40, CampaignId = _pastCampaignId,
                    Movements = new List<Movement> { new Movement { CashBoxId = box.Id, OperationTypeId = plain.Id, Number = 40, CampaignId = _pastCampaignId } } });
                ctx.SaveChanges();
                var service = S<IOperationService>(scope);
                // A balance-updating purchase of 200 lowers the party's balance: 500 - 200 = 300.
                // Its single outgoing movement takes 200 from the box.
                first = service.Create(new Operation { CashBoxId = box.Id, ThirdPartyId = party.Id, OperationTypeId = purchase.Id, Amount = 200, Date = day,
                    Movements = new List<Movement> { Move(purchase.Id, 0, 200, day, box.Id) } });
                // A balance-updating cashing of 75 raises the party's balance: 300 + 75 = 375. Its
                // two incoming movements of 50 and 25 bring the box to 1000 - 200 + 75 = 875.
                second = service.Create(new Operation { CashBoxId = box.Id, ThirdPartyId = party.Id, OperationTypeId = cashing.Id, Amount = 75, Date = day.AddDays(1),
                    Movements = new List<Movement> { Move(cashing.Id, 50, 0, day, box.Id), Move(cashing.Id, 25, 0, day, box.Id) } });
            }
            Assert.Equal(new[] { 1, 2 }, new[] { first.Number, second.Number });
            Assert.Equal(300, first.ThirPartyBalance);
            Assert.Equal(375, second.ThirPartyBalance);
            Assert.Equal(875, BalanceOf(box.Id));
            using (var scope = Scope())
            {
                var service = S<IOperationService>(scope);
                // A type without balance update leaves the party at 375, and this operation has no
                // movements, so the box is unchanged.
                Assert.Equal(375, service.Create(new Operation { CashBoxId = box.Id, ThirdPartyId = party.Id, OperationTypeId = plain.Id, Amount = 10, Date = day.AddDays(2) }).ThirPartyBalance);
                // With the AvancementOnCharges mode a purchase of 40 raises the balance to 375 +
                // 40 = 415, the opposite of the first purchase.
                Assert.Equal(415, service.Create(new Operation { CashBoxId = box.Id, ThirdPartyId = party.Id, OperationTypeId = purchase.Id, Amount = 40, Date = day.AddDays(2), PaymentMode = PaymentMode.AvancementOnCharges }).ThirPartyBalance);
                // The movements of this box are numbered 1 for the first operation and 2, 3 for
                // the second; the movement of campaign 40 is left out.
                Assert.Equal(new[] { 1, 2, 3 }, S<IMovementService>(scope).GetByCashBoxId(box.Id).Select(m => m.Number).OrderBy(n => n));
                Assert.Equal(new[] { 2, 3 }, S<IMovementService>(scope).GetByOperationId(second.Id).Select(m => m.Number).OrderBy(n => n));
            }
            Assert.Equal(415, BalanceOfParty(party.Id));

            using (var scope = Scope())
            {
                var service = S<IOperationService>(scope);
                // Four current-campaign operations in pages of three leave only number 4 on page
                // 2, while count still reports all 4.
                var filter = new OperationFilter { CashBoxId = box.Id, SortColumn = "Number", SortDirection = "asc", Page = 2, PageSize = 3, WithPagination = 1 };
                Assert.Equal(new[] { 4 }, service.GetAll(filter, out var count).Select(o => o.Number));
                Assert.Equal(4, count);
                // With WithPagination null, all rows come back regardless of Page and PageSize.
                filter.WithPagination = null;
                filter.SortDirection = "desc";
                Assert.Equal(new[] { 4, 3, 2, 1 }, service.GetAll(filter, out count).Select(o => o.Number));
                // Operation 1 is a purchase dated day itself, before OperationDateFrom, so only
                // operation 4 matches.
                filter = new OperationFilter { CashBoxId = box.Id, OperationTypeId = purchase.Id, OperationDateFrom = day.AddDays(1), SortColumn = "Number" };
                Assert.Equal(new[] { 4 }, service.GetAll(filter, out count).Select(o => o.Number));
                // With an offset of -840 minutes, even the 10:00 operation of day falls after the
                // OperationDateTo bound, so nothing matches.
                filter = new OperationFilter { ThirdPartyId = party.Id, OperationDateTo = day, TimezoneOffset = -840, SortColumn = "Number" };
                Assert.Empty(service.GetAll(filter, out count));
                // Four, not five: the past-campaign operation of the same party is left out here
                // too.
                Assert.Equal(4, service.GetByThirdPartyId(party.Id).Count());
                var stored = service.GetById(first.Id);
                Assert.Equal("Operations desk", stored.CashBox.Name);
                Assert.Equal("Achat olives", stored.OperationType.Label);
                Assert.Equal(party.Id, stored.ThirdParty.Id);
                Assert.Single(stored.Movements);
            }
        }

        [Fact]
        public void WithholdingTaxAndBatchOlivePurchases()
        {
            var box = Box("Purchase desk", 5000);
            var purchase = Type("Achat lot", balanceUpdate: true);
            var party = Party("Olive farmer", 900, true);
            Operation tax, second;
            using (var scope = Scope())
            {
                var service = S<IOperationService>(scope);
                // No OperationTypeId is given. The service gives both withholding-tax operations
                // the same type, flagged IsWithholdingTax.
                tax = service.CreateWithholdingTaxOperation(new Operation { CashBoxId = box.Id, ThirdPartyId = party.Id, Amount = 15, PaymentMode = PaymentMode.WithholdingTax });
                second = service.CreateWithholdingTaxOperation(new Operation { CashBoxId = box.Id, ThirdPartyId = party.Id, Amount = 5, PaymentMode = PaymentMode.WithholdingTax });
                Assert.Equal(tax.OperationTypeId, second.OperationTypeId);
                Assert.True(S<IOperationTypeService>(scope).GetById(tax.OperationTypeId).IsWithholdingTax);
                // This incoming 100 takes movement number 1 and raises the box to 5100, so the
                // batch's movements start at 2.
                S<IMovementService>(scope).Create(Move(purchase.Id, 100, 0, DateTime.Now, box.Id));
            }
            Assert.Equal(new[] { 1, 2 }, new[] { tax.Number, second.Number });
            using (var scope = Scope())
            {
                // The batch continues the operation numbers after the two tax operations, giving 3
                // and 4.
                var batch = S<IOperationService>(scope).CreateManyForOlivePurchase(new[]
                {
                    new Operation { CashBoxId = box.Id, ThirdPartyId = party.Id, OperationTypeId = purchase.Id, Amount = 600, Movements = new List<Movement> { Move(purchase.Id, 0, 600, DateTime.Now, box.Id) } },
                    new Operation { CashBoxId = box.Id, ThirdPartyId = party.Id, OperationTypeId = purchase.Id, Amount = 300, Movements = new List<Movement> { Move(purchase.Id, 0, 300, DateTime.Now, box.Id) } }
                }).ToList();
                Assert.Equal(new[] { 3, 4 }, batch.Select(o => o.Number));
                // Each batch operation reports a third-party balance of 0, and the stored balance
                // also ends at 0 from the starting 900.
                Assert.All(batch, o => Assert.Equal(0, o.ThirPartyBalance));
                Assert.Equal(new[] { 2, 3 }, batch.SelectMany(o => o.Movements).Select(m => m.Number));
            }
            Assert.Equal(0, BalanceOfParty(party.Id));
            // 5000 + 100 - 600 - 300 = 4200, so the tax operations, which have no movements, leave
            // the box unchanged.
            Assert.Equal(4200, BalanceOf(box.Id));

            using (var scope = Scope())
            {
                // The update sends the full record, with the number, type and campaign copied from
                // the created operation.
                S<IOperationService>(scope).Update(new Operation { Id = second.Id, CashBoxId = box.Id, ThirdPartyId = party.Id, OperationTypeId = second.OperationTypeId, Number = 2, Amount = 7, Label = "corrected", CampaignId = second.CampaignId });
            }
            using (var scope = Scope())
            {
                var service = S<IOperationService>(scope);
                Assert.Equal("corrected", service.GetById(second.Id).Label);
                Assert.True(service.Delete(second.Id));
                Assert.False(service.Delete(second.Id));
                Assert.Null(service.GetById(second.Id));
            }
        }

        [Fact]
        public void OliveSuppliersOperationsWithBalanceMovements()
        {
            var box = Box("Balance desk", 1000);
            var purchase = Type("Achat avec solde", balanceUpdate: true);
            var plain = Type("Sans solde");
            var first = Party("Olive one", 100, true);
            var second = Party("Olive two", 100, true);
            var other = Party("Not olive", 100);
            using (var scope = Scope())
            {
                var service = S<IOperationService>(scope);
                foreach (var party in new[] { first, second, other })
                {
                    // Each of the three parties gets one balance-updating purchase of 30.
                    service.Create(new Operation { CashBoxId = box.Id, ThirdPartyId = party.Id, OperationTypeId = purchase.Id, Amount = 30 });
                }
                service.Create(new Operation { CashBoxId = box.Id, ThirdPartyId = first.Id, OperationTypeId = plain.Id, Amount = 5, PaymentMode = PaymentMode.Check });
                service.Create(new Operation { CashBoxId = box.Id, ThirdPartyId = first.Id, OperationTypeId = plain.Id, Amount = 5, PaymentMode = PaymentMode.Cash });
            }
            using (var scope = Scope())
            {
                var service = S<IThirdPartyService>(scope);
                var ours = new[] { first.Id, second.Id, other.Id };
                var all = service.GetThirdPartiesWithBalanceMovements(null).Where(o => ours.Contains(o.ThirdPartyId)).ToList();
                // The non-olive party is absent. The first party appears twice, so one of its two
                // plain-type operations, paid by check or cash, also counts as a balance movement.
                Assert.Equal(new[] { first.Id, first.Id, second.Id }, all.Select(o => o.ThirdPartyId).OrderBy(x => x));
                Assert.All(all, o => Assert.NotNull(o.OperationType));
                // Passing a party id narrows the result to that party's single purchase, with the
                // ThirdParty navigation loaded.
                var one = service.GetThirdPartiesWithBalanceMovements(second.Id).ToList();
                Assert.Equal("Olive two", Assert.Single(one).ThirdParty.Name);
                // The first party's three operations are the purchase and both plain ones,
                // whichever of them counted above.
                Assert.Equal(3, service.GetById(first.Id).Operations.Count);
            }
        }

        [Fact]
        public void MovementsAreNumberedMoveTheCashAndAreFound()
        {
            var box = Box("Movement desk", 500);
            var type = Type("Mouvement");
            var late = new DateTime(2026, 3, 10, 23, 30, 0);
            Movement incoming, outgoing;
            using (var scope = Scope())
            {
                var service = S<IMovementService>(scope);
                incoming = service.Create(Move(type.Id, 100, 0, late, box.Id));
                // 500 + 100 - 30 = 570 is the balance asserted below, so creating a movement moves
                // the box's cash directly.
                outgoing = service.Create(Move(type.Id, 0, 30, late.AddDays(2), box.Id));
            }
            Assert.Equal(new[] { 1, 2 }, new[] { incoming.Number, outgoing.Number });
            // The campaign is filled in by the service, not by the Move helper.
            Assert.NotNull(incoming.CampaignId);
            Assert.Equal(570, BalanceOf(box.Id));
            using (var scope = Scope())
            {
                var service = S<IMovementService>(scope);
                // Sorting descending with one row per page puts number 2 alone on page 1, while
                // count stays 2.
                var filter = new MovementFilter { CashBoxId = box.Id, SortColumn = "Number", SortDirection = "desc", Page = 1, PageSize = 1 };
                Assert.Equal(new[] { 2 }, service.GetAll(filter, out var count).Select(m => m.Number));
                Assert.Equal(2, count);
                filter = new MovementFilter { CashBoxId = box.Id, SortColumn = "Number", SortDirection = "asc", Page = 1, PageSize = 10, IsIncomingAmount = 1 };
                Assert.Equal(new[] { 1 }, service.GetAll(filter, out count).Select(m => m.Number));
                filter = new MovementFilter { CashBoxId = box.Id, SortColumn = "Number", Page = 1, PageSize = 10, IsOutcomingAmount = 1 };
                Assert.Equal(new[] { 2 }, service.GetAll(filter, out count).Select(m => m.Number));
                // The movement stored at 23:30 on 10 March falls on 11 March once read with an
                // offset of -60 minutes.
                filter = new MovementFilter { CashBoxId = box.Id, SortColumn = "Number", Page = 1, PageSize = 10, MovementDateFrom = new DateTime(2026, 3, 11), MovementDateTo = new DateTime(2026, 3, 11), TimezoneOffset = -60 };
                Assert.Equal(new[] { 1 }, service.GetAll(filter, out count).Select(m => m.Number));
                filter.TimezoneOffset = 0;
                // With no offset, it stays on 10 March and the 11 March range is empty.
                Assert.Empty(service.GetAll(filter, out count));

                Assert.Equal(2, service.GetByCashBoxId(box.Id).Count());
                // Both movements count as unclosed because no closing has linked them yet.
                Assert.Equal(2, service.GetUnclosedMovementsByCashBoxId(box.Id).Count());
                Assert.Equal(2, service.GetByOperationTypeId(type.Id).Count());
                Assert.Equal(incoming.Id, service.GetByDateMovementsByCashBoxId(box.Id, new DateTime(2026, 3, 11), -60).Single().Id);
                Assert.Empty(service.GetByDateMovementsByCashBoxId(box.Id, new DateTime(2026, 3, 11), 0));
                Assert.Equal(2, service.GetBetweenTwoDateByCashBoxId(box.Id, new DateTime(2026, 3, 10), new DateTime(2026, 3, 12), 0).Count());
                // The outgoing movement at 23:30 on 12 March is included, so the end date covers
                // its whole day.
                Assert.Equal(outgoing.Id, service.GetBetweenTwoDateByCashBoxId(box.Id, new DateTime(2026, 3, 11), new DateTime(2026, 3, 12), 0).Single().Id);
            }
            using (var scope = Scope())
            {
                incoming.Label = "Versement";
                // incoming comes from an earlier scope and is detached, so Update must attach it
                // for the new label to be saved.
                S<IMovementService>(scope).Update(incoming);
            }
            using (var scope = Scope())
            {
                var service = S<IMovementService>(scope);
                Assert.Equal("Versement", service.GetById(incoming.Id).Label);
                Assert.True(service.Delete(incoming.Id));
                Assert.False(service.Delete(incoming.Id));
                Assert.Null(service.GetById(incoming.Id));
            }
        }

        [Fact]
        public void ClosingsNumberLinkTheirMovementsAndOpenTheNextPeriod()
        {
            var box = Box("Closing desk", 0);
            var type = Type("Vente");
            Movement first, second;
            CashBoxStatus closing, next;
            using (var scope = Scope())
            {
                first = S<IMovementService>(scope).Create(Move(type.Id, 1000, 0, DateTime.Now, box.Id));
                second = S<IMovementService>(scope).Create(Move(type.Id, 200, 0, DateTime.Now, box.Id));
            }
            using (var scope = Scope())
            {
                var service = S<ICashBoxStatusService>(scope);
                // The movements are passed as stubs with only their Id, and the closing links the
                // stored movements 1000 and 200 to itself.
                closing = service.Create(new CashBoxStatus { CashBoxId = box.Id, SiteId = 1, StartDate = DateTime.Today, EndDate = DateTime.Today, EndingBalance = 1150,
                    Movements = new List<Movement> { new Movement { Id = first.Id }, new Movement { Id = second.Id } } });
                // A second closing with no movements still gets the next number and adds its own
                // opening movement.
                next = service.Create(new CashBoxStatus { CashBoxId = box.Id, SiteId = 1, StartDate = DateTime.Today, EndDate = DateTime.Today, EndingBalance = 1150, Movements = new List<Movement>() });
            }
            Assert.Equal(new[] { 1, 2 }, new[] { closing.Number, next.Number });
            // The box balance is 1150, the EndingBalance of the closing, not the 1200 the two
            // movements add up to.
            Assert.Equal(1150, BalanceOf(box.Id));
            using (var scope = Scope())
            {
                var movements = S<IMovementService>(scope).GetByCashBoxId(box.Id).OrderBy(m => m.Number).ToList();
                Assert.Equal(new[] { 1, 2, 3, 4 }, movements.Select(m => m.Number));
                // Numbers 3 and 4 are the opening movements of the two closings. Each is incoming
                // 1150 and labelled from "Solde initial du ", and its type is the seeded
                // initial-balance one.
                var opening = movements[2];
                Assert.StartsWith("Solde initial du ", opening.Label);
                Assert.Equal(1150, opening.IncomingAmount);
                Assert.Equal(1150, opening.EndingBalance);
                Assert.True(S<IOperationTypeService>(scope).GetById(opening.OperationTypeId).IsInitialBalance);
                // Only the two opening movements stay unclosed, since the first closing took
                // movements 1 and 2.
                Assert.Equal(new[] { opening.Id, movements[3].Id }, S<IMovementService>(scope).GetUnclosedMovementsByCashBoxId(box.Id).Select(m => m.Id).OrderBy(id => id));

                var service = S<ICashBoxStatusService>(scope);
                Assert.Contains(service.GetAll(), s => s.Id == closing.Id);
                Assert.Equal(2, service.GetCashBoxStatusesByCashBoxId(box.Id).Count());
                Assert.Equal(new[] { first.Id, second.Id }, service.GetById(closing.Id).Movements.Select(m => m.Id).OrderBy(id => id));
            }
            using (var scope = Scope())
            {
                next.LastUpdateUserName = "cashier";
                // next is detached from its creating scope and is updated with one field changed.
                S<ICashBoxStatusService>(scope).Update(next);
            }
            using (var scope = Scope())
            {
                var service = S<ICashBoxStatusService>(scope);
                Assert.Equal("cashier", service.GetById(next.Id).LastUpdateUserName);
                Assert.True(service.Delete(next.Id));
                Assert.False(service.Delete(next.Id));
                Assert.Null(service.GetById(next.Id));
            }
        }
    }
}
