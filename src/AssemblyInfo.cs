// PropertyChanged.Fody weaves only the classes that ask for it with [AddINotifyPropertyChangedInterface]; every other
// class raises its own notifications through BasicBO / BasicEntity.
[assembly: PropertyChanged.FilterType(@"^Domain\.Vendas\.CTeBO[/+](FaturaBO|CobrancaBO|InfoSubstituicaoBO)$")]
[assembly: PropertyChanged.FilterType(@"^Domain\.dto\.RecebimentoDeTitulosDTO([/+]ClassificacaoContabil)?$")]
[assembly: PropertyChanged.FilterType(@"^Domain\.Racoes\.ToleranciasPesagemIngredientesParaRacoesBO$")]
