<?xml version="1.0" encoding="UTF-8"?>
<gml:FeatureCollection xmlns:gml="http://www.opengis.net/gml/3.2" xmlns:egb="ewidencjaGruntowIBudynkow:1.0" xmlns:xlink="http://www.w3.org/1999/xlink" gml:id="sample">
  <gml:featureMember>
    <egb:EGB_JednostkaEwidencyjna gml:id="PL.PZGiK.1412_1a2b3c01-0000-4000-8000-000000000002">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c01-0000-4000-8000-000000000002</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:idJednostkiEwid>141201_1</egb:idJednostkiEwid>
      <egb:nazwaWlasna>Gmina Przykładowa</egb:nazwaWlasna>
    </egb:EGB_JednostkaEwidencyjna>
  </gml:featureMember>
  <gml:featureMember>
    <egb:EGB_ObrebEwidencyjny gml:id="PL.PZGiK.1412_1a2b3c00-0000-4000-8000-000000000001">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c00-0000-4000-8000-000000000001</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:idObrebu>141201_1.0001</egb:idObrebu>
      <egb:nazwaWlasna>Stara Wieś</egb:nazwaWlasna>
    </egb:EGB_ObrebEwidencyjny>
  </gml:featureMember>
  <gml:featureMember>
    <egb:EGB_JednostkaRejestrowaGruntow gml:id="PL.PZGiK.1412_1a2b3c02-0000-4000-8000-000000000003">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c02-0000-4000-8000-000000000003</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:idJednostkiRejestrowej>141201_1.0001.G12</egb:idJednostkiRejestrowej>
      <egb:grupaRejestrowa>7</egb:grupaRejestrowa>
    </egb:EGB_JednostkaRejestrowaGruntow>
  </gml:featureMember>
  <gml:featureMember>
    <egb:EGB_DzialkaEwidencyjna gml:id="PL.PZGiK.1412_1a2b3c03-0000-4000-8000-000000000004">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c03-0000-4000-8000-000000000004</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:idDzialki>141201_1.0001.12/3</egb:idDzialki>
      <egb:poleEwidencyjne>0.4512</egb:poleEwidencyjne>
      <egb:JRG2 xlink:href="PL.PZGiK.1412_1a2b3c02-0000-4000-8000-000000000003"/>
      <egb:klasouzytek><egb:EGB_Klasouzytek><egb:OFU>R</egb:OFU><egb:OZU>R</egb:OZU><egb:OZK>IIIa</egb:OZK><egb:powierzchnia>0.3012</egb:powierzchnia></egb:EGB_Klasouzytek></egb:klasouzytek>
      <egb:klasouzytek><egb:EGB_Klasouzytek><egb:OFU>Ł</egb:OFU><egb:OZU>Ł</egb:OZU><egb:OZK>IV</egb:OZK><egb:powierzchnia>0.15</egb:powierzchnia></egb:EGB_Klasouzytek></egb:klasouzytek>
    </egb:EGB_DzialkaEwidencyjna>
  </gml:featureMember>
  <gml:featureMember>
    <egb:EGB_DzialkaEwidencyjna gml:id="PL.PZGiK.1412_1a2b3c04-0000-4000-8000-000000000005">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c04-0000-4000-8000-000000000005</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:idDzialki>141201_1.0001.15</egb:idDzialki>
      <egb:poleEwidencyjne>0.12</egb:poleEwidencyjne>
      <egb:JRG2 xlink:href="PL.PZGiK.1412_1a2b3c02-0000-4000-8000-000000000003"/>
      <egb:klasouzytek><egb:EGB_Klasouzytek><egb:OFU>B</egb:OFU><egb:OZU></egb:OZU><egb:OZK></egb:OZK><egb:powierzchnia>0.12</egb:powierzchnia></egb:EGB_Klasouzytek></egb:klasouzytek>
    </egb:EGB_DzialkaEwidencyjna>
  </gml:featureMember>
  <gml:featureMember>
    <egb:EGB_OsobaFizyczna gml:id="PL.PZGiK.1412_1a2b3c05-0000-4000-8000-000000000006">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c05-0000-4000-8000-000000000006</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:pierwszyCzlonNazwiska>Kowalski</egb:pierwszyCzlonNazwiska>
      <egb:pierwszeImie>Jan</egb:pierwszeImie>
      <egb:status>7</egb:status>
      <egb:adresZameldowania xlink:href="PL.PZGiK.1412_1a2b3c07-0000-4000-8000-000000000008"/>
    </egb:EGB_OsobaFizyczna>
  </gml:featureMember>
  <gml:featureMember>
    <egb:EGB_Instytucja gml:id="PL.PZGiK.1412_1a2b3c06-0000-4000-8000-000000000007">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c06-0000-4000-8000-000000000007</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:nazwaPelna>Gmina Przykładowa</egb:nazwaPelna>
      <egb:regon>123456789</egb:regon>
      <egb:status>41</egb:status>
      <egb:adresSiedziby xlink:href="PL.PZGiK.1412_1a2b3c08-0000-4000-8000-000000000009"/>
    </egb:EGB_Instytucja>
  </gml:featureMember>
  <gml:featureMember>
    <egb:EGB_AdresPodmiotu gml:id="PL.PZGiK.1412_1a2b3c07-0000-4000-8000-000000000008">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c07-0000-4000-8000-000000000008</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:miejscowosc>Stara Wieś</egb:miejscowosc>
      <egb:ulica>Polna</egb:ulica>
      <egb:numerPorzadkowy>4</egb:numerPorzadkowy>
      <egb:kodPocztowy>05-600</egb:kodPocztowy>
    </egb:EGB_AdresPodmiotu>
  </gml:featureMember>
  <gml:featureMember>
    <egb:EGB_AdresPodmiotu gml:id="PL.PZGiK.1412_1a2b3c08-0000-4000-8000-000000000009">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c08-0000-4000-8000-000000000009</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:miejscowosc>Grójec</egb:miejscowosc>
      <egb:ulica>Rynek</egb:ulica>
      <egb:numerPorzadkowy>1</egb:numerPorzadkowy>
      <egb:numerLokalu>2</egb:numerLokalu>
      <egb:kodPocztowy>05-600</egb:kodPocztowy>
    </egb:EGB_AdresPodmiotu>
  </gml:featureMember>
  <gml:featureMember>
    <egb:EGB_UdzialWeWlasnosci gml:id="PL.PZGiK.1412_1a2b3c09-0000-4000-8000-00000000000a">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c09-0000-4000-8000-00000000000a</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:rodzajPrawa>1</egb:rodzajPrawa>
      <egb:licznikUlamkaOkreslajacegoWartoscUdzialu>1</egb:licznikUlamkaOkreslajacegoWartoscUdzialu>
      <egb:mianownikUlamkaOkreslajacegoWartoscUdzialu>2</egb:mianownikUlamkaOkreslajacegoWartoscUdzialu>
      <egb:przedmiotUdzialuWlasnosci xlink:href="PL.PZGiK.1412_1a2b3c02-0000-4000-8000-000000000003"/>
      <egb:podmiotUdzialuWlasnosci xlink:href="PL.PZGiK.1412_1a2b3c05-0000-4000-8000-000000000006"/>
    </egb:EGB_UdzialWeWlasnosci>
  </gml:featureMember>
  <gml:featureMember>
    <egb:EGB_UdzialWeWlasnosci gml:id="PL.PZGiK.1412_1a2b3c0a-0000-4000-8000-00000000000b">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c0a-0000-4000-8000-00000000000b</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:rodzajPrawa>1</egb:rodzajPrawa>
      <egb:licznikUlamkaOkreslajacegoWartoscUdzialu>1</egb:licznikUlamkaOkreslajacegoWartoscUdzialu>
      <egb:mianownikUlamkaOkreslajacegoWartoscUdzialu>2</egb:mianownikUlamkaOkreslajacegoWartoscUdzialu>
      <egb:przedmiotUdzialuWlasnosci xlink:href="PL.PZGiK.1412_1a2b3c02-0000-4000-8000-000000000003"/>
      <egb:podmiotUdzialuWlasnosci xlink:href="PL.PZGiK.1412_1a2b3c06-0000-4000-8000-000000000007"/>
    </egb:EGB_UdzialWeWlasnosci>
  </gml:featureMember>
  <gml:featureMember>
    <egb:EGB_UdzialWeWladaniu gml:id="PL.PZGiK.1412_1a2b3c0b-0000-4000-8000-00000000000c">
      <egb:idIIP><egb:EGB_IdentyfikatorIIP><egb:lokalnyId>1a2b3c0b-0000-4000-8000-00000000000c</egb:lokalnyId><egb:przestrzenNazw>PL.PZGiK.1412</egb:przestrzenNazw></egb:EGB_IdentyfikatorIIP></egb:idIIP>
      <egb:rodzajWladania>2</egb:rodzajWladania>
      <egb:licznikUlamkaOkreslajacegoWartoscUdzialu>1</egb:licznikUlamkaOkreslajacegoWartoscUdzialu>
      <egb:mianownikUlamkaOkreslajacegoWartoscUdzialu>1</egb:mianownikUlamkaOkreslajacegoWartoscUdzialu>
      <egb:przedmiotUdzialuWladania xlink:href="PL.PZGiK.1412_1a2b3c02-0000-4000-8000-000000000003"/>
      <egb:podmiotUdzialuWeWladaniu xlink:href="PL.PZGiK.1412_1a2b3c05-0000-4000-8000-000000000006"/>
    </egb:EGB_UdzialWeWladaniu>
  </gml:featureMember>
</gml:FeatureCollection>
