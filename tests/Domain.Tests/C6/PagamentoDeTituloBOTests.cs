/*
 * Checks that saving a title payment always passes the payment object itself to the payment
 * repository's save call. The repository's SubmitChanges is committed only when the flag passed to
 * Salva is true.
 */
using System;
using DataTransfer.DTO;
using Domain.Financeiro;
using Domain.Vendas;
using Moq;
using Xunit;

namespace Domain.Tests.C6
{
	public class PagamentoDeTituloBOTests
	{
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void C6_35_Salva_persiste_o_pagamento_e_confirma_se_pedido(bool submitChanges)
		{
			// The fake repository is handed to the constructor, so Salva writes through this mock
			// and both of its calls can be verified afterwards.
			var repo = Fakes.Repo();
			var pagamento = new PagamentoDeTituloBO(repo.Object);
			pagamento.Salva(submitChanges);
			repo.Verify(r => r.PagamentosDeTitulos.SalvaPagamento(pagamento));
			// With true SubmitChanges must run exactly once, and with false it must never run, so
			// callers can batch several saves in one commit.
			repo.Verify(r => r.SubmitChanges(), submitChanges ? Times.Once() : Times.Never());
		}
	}
}
